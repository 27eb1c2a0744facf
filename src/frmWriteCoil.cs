/*
 * Edits one coil's state as an On/Off radio pair, plus an auto-change flag. Its properties carry
 * the values in and out, and the buttons' DialogResult values close the dialog.
 */
using System;
using System.Windows.Forms;

namespace ModbusSlaveToolPC
{
    /// <summary>
    /// Dialog for a coil's or discrete input's value (FC01/02) and its auto change.
    /// </summary>
    public class frmWriteCoil : System.Windows.Forms.Form
    {
//=============controls definitions==================
        private System.Windows.Forms.RadioButton rbOn;
        private System.Windows.Forms.RadioButton rbOff;
        private System.Windows.Forms.CheckBox chkAutoChange;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public frmWriteCoil()
        {
            InitializeComponent();
        }

//------from frmList------
        public bool CoilValue
        {
            // Off is read as "not On". Before CoilValue is set, neither button is checked, and
            // that also reads as false.
            get { return rbOn.Checked; }
            set
            {
                rbOn.Checked = value;
                // Unchecking rbOn does not check its sibling, so this line is what shows Off when
                // the value is false.
                rbOff.Checked = !value;
            }
        }

        public bool AutoChange
        {
            get { return chkAutoChange.Checked; }
            set { chkAutoChange.Checked = value; }
        }

        private void InitializeComponent()
        {
            this.rbOn = new System.Windows.Forms.RadioButton();
            this.rbOff = new System.Windows.Forms.RadioButton();
            this.chkAutoChange = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rbOn
            // 
            this.rbOn.Location = new System.Drawing.Point(12, 12);
            this.rbOn.Name = "rbOn";
            this.rbOn.Size = new System.Drawing.Size(70, 24);
            this.rbOn.TabIndex = 0;
            this.rbOn.Text = "On";
            // 
            // rbOff
            // 
            this.rbOff.Location = new System.Drawing.Point(88, 12);
            this.rbOff.Name = "rbOff";
            this.rbOff.Size = new System.Drawing.Size(70, 24);
            this.rbOff.TabIndex = 1;
            this.rbOff.Text = "Off";
            // 
            // chkAutoChange
            // 
            this.chkAutoChange.Location = new System.Drawing.Point(12, 42);
            this.chkAutoChange.Name = "chkAutoChange";
            this.chkAutoChange.Size = new System.Drawing.Size(146, 24);
            this.chkAutoChange.TabIndex = 2;
            this.chkAutoChange.Text = "Auto change";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(93, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // frmWriteCoil
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(180, 111);
            this.Controls.Add(this.rbOn);
            this.Controls.Add(this.rbOff);
            this.Controls.Add(this.chkAutoChange);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWriteCoil";
            this.ShowInTaskbar = false;
            this.Text = "Write Coil";
            this.ResumeLayout(false);
        }
    }
}
