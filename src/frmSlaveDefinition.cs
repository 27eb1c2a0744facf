/*
 * Edits one list window's slave settings through properties that read and write the controls
 * directly: slave id 1 to 247, one of four function items, start address 0 to 65535, quantity 1 to
 * 1024 (10 by default), and a clear-descriptions flag. OK and Cancel end ShowDialog through their
 * DialogResult values, so the caller reads the properties once it returns.
 */
using System;
using System.Windows.Forms;

namespace ModbusSlaveToolPC
{
    /// <summary>
    /// Slave Definition dialog: a list window's Slave ID, function, start address (Base 0) and quantity.
    /// </summary>
    public class frmSlaveDefinition : System.Windows.Forms.Form
    {
//=============controls definitions==================
        private System.Windows.Forms.Label lblSlaveID;
        private System.Windows.Forms.Label lblFunction;
        private System.Windows.Forms.Label lblStartAddress;
        private System.Windows.Forms.Label lblQuantity;
        private System.Windows.Forms.NumericUpDown nudSlaveID;
        private System.Windows.Forms.ComboBox cboFunction;
        private System.Windows.Forms.NumericUpDown nudStartAddress;
        private System.Windows.Forms.NumericUpDown nudQuantity;
        private System.Windows.Forms.CheckBox chkClearDescriptions;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public frmSlaveDefinition()
        {
            InitializeComponent();
        }

//------from main------
        public byte SlaveID
        {
            get { return (byte)nudSlaveID.Value; }
            // NumericUpDown rejects a value outside Minimum..Maximum with
            // ArgumentOutOfRangeException. Setting SlaveID to 0, or DataLength to 0 or above 1024,
            // therefore throws.
            set { nudSlaveID.Value = value; }
        }

        // the items follow FunctionCode: 01 to 04
        public int FCCode
        {
            // The index maps to a code by a fixed offset: if ReadCoilStatus is 1, index 2 ("03
            // Holding Registers") gives 3. Nothing is selected until the setter runs, so an early
            // read gives ReadCoilStatus minus 1.
            get { return cboFunction.SelectedIndex + (int)FunctionCode.ReadCoilStatus; }
            // A code outside the four items gives an index below -1 or above 3, and ComboBox
            // throws ArgumentOutOfRangeException for it.
            set { cboFunction.SelectedIndex = value - (int)FunctionCode.ReadCoilStatus; }
        }

        public ushort StartAddress
        {
            get { return (ushort)nudStartAddress.Value; }
            set { nudStartAddress.Value = value; }
        }

        public ushort DataLength
        {
            get { return (ushort)nudQuantity.Value; }
            set { nudQuantity.Value = value; }
        }

        public bool IsClearAllDes
        {
            get { return chkClearDescriptions.Checked; }
            set { chkClearDescriptions.Checked = value; }
        }

        private void InitializeComponent()
        {
            this.lblSlaveID = new System.Windows.Forms.Label();
            this.lblFunction = new System.Windows.Forms.Label();
            this.lblStartAddress = new System.Windows.Forms.Label();
            this.lblQuantity = new System.Windows.Forms.Label();
            this.nudSlaveID = new System.Windows.Forms.NumericUpDown();
            this.cboFunction = new System.Windows.Forms.ComboBox();
            this.nudStartAddress = new System.Windows.Forms.NumericUpDown();
            this.nudQuantity = new System.Windows.Forms.NumericUpDown();
            this.chkClearDescriptions = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudSlaveID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStartAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSlaveID
            // 
            this.lblSlaveID.Location = new System.Drawing.Point(12, 15);
            this.lblSlaveID.Name = "lblSlaveID";
            this.lblSlaveID.Size = new System.Drawing.Size(100, 20);
            this.lblSlaveID.Text = "Slave ID";
            // 
            // lblFunction
            // 
            this.lblFunction.Location = new System.Drawing.Point(12, 45);
            this.lblFunction.Name = "lblFunction";
            this.lblFunction.Size = new System.Drawing.Size(100, 20);
            this.lblFunction.Text = "Function";
            // 
            // lblStartAddress
            // 
            this.lblStartAddress.Location = new System.Drawing.Point(12, 75);
            this.lblStartAddress.Name = "lblStartAddress";
            this.lblStartAddress.Size = new System.Drawing.Size(100, 20);
            this.lblStartAddress.Text = "Address";
            // 
            // lblQuantity
            // 
            this.lblQuantity.Location = new System.Drawing.Point(12, 105);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new System.Drawing.Size(100, 20);
            this.lblQuantity.Text = "Quantity";
            // 
            // nudSlaveID
            // 
            this.nudSlaveID.Location = new System.Drawing.Point(118, 12);
            this.nudSlaveID.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.nudSlaveID.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSlaveID.Name = "nudSlaveID";
            this.nudSlaveID.Size = new System.Drawing.Size(200, 20);
            this.nudSlaveID.TabIndex = 0;
            this.nudSlaveID.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // cboFunction
            // 
            this.cboFunction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFunction.Items.AddRange(new object[] {
            "01 Coils",
            "02 Discrete Inputs",
            "03 Holding Registers",
            "04 Input Registers"});
            this.cboFunction.Location = new System.Drawing.Point(118, 42);
            this.cboFunction.Name = "cboFunction";
            this.cboFunction.Size = new System.Drawing.Size(200, 21);
            this.cboFunction.TabIndex = 1;
            // 
            // nudStartAddress
            // 
            this.nudStartAddress.Location = new System.Drawing.Point(118, 72);
            this.nudStartAddress.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nudStartAddress.Name = "nudStartAddress";
            this.nudStartAddress.Size = new System.Drawing.Size(200, 20);
            this.nudStartAddress.TabIndex = 2;
            // 
            // nudQuantity
            // 
            this.nudQuantity.Location = new System.Drawing.Point(118, 102);
            this.nudQuantity.Maximum = new decimal(new int[] { 1024, 0, 0, 0 });
            this.nudQuantity.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudQuantity.Name = "nudQuantity";
            this.nudQuantity.Size = new System.Drawing.Size(200, 20);
            this.nudQuantity.TabIndex = 3;
            this.nudQuantity.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // chkClearDescriptions
            // 
            this.chkClearDescriptions.Location = new System.Drawing.Point(12, 132);
            this.chkClearDescriptions.Name = "chkClearDescriptions";
            this.chkClearDescriptions.Size = new System.Drawing.Size(306, 24);
            this.chkClearDescriptions.TabIndex = 4;
            this.chkClearDescriptions.Text = "Clear all descriptions";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(162, 166);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(243, 166);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // frmSlaveDefinition
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 201);
            this.Controls.Add(this.lblSlaveID);
            this.Controls.Add(this.lblFunction);
            this.Controls.Add(this.lblStartAddress);
            this.Controls.Add(this.lblQuantity);
            this.Controls.Add(this.nudSlaveID);
            this.Controls.Add(this.cboFunction);
            this.Controls.Add(this.nudStartAddress);
            this.Controls.Add(this.nudQuantity);
            this.Controls.Add(this.chkClearDescriptions);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSlaveDefinition";
            this.ShowInTaskbar = false;
            this.Text = "Slave Definition";
            ((System.ComponentModel.ISupportInitialize)(this.nudSlaveID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStartAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
