/*
 * Holds a register value as free text, plus an auto-increase flag. The caller sets the properties,
 * shows the form and reads them back afterwards. There are no click handlers: the buttons'
 * DialogResult values, with Enter and Esc mapped through AcceptButton and CancelButton, end a
 * ShowDialog call. The text is never parsed or checked here.
 */
using System;
using System.Windows.Forms;

namespace ModbusSlaveToolPC
{
    /// <summary>
    /// Dialog for a register's value (FC03/04), typed in the row's data type, and its auto increase.
    /// </summary>
    public class frmRegisterValue : System.Windows.Forms.Form
    {
//=============controls definitions==================
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.CheckBox chkAutoIncrease;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public frmRegisterValue()
        {
            InitializeComponent();
        }

//------from frmList------
        // whether the value can be edited
        public bool OutputEnable
        {
            // There is no getter. Disabling the box only stops typing; RegisterValue can still set
            // the text shown.
            set { txtValue.Enabled = value; }
        }

        public string RegisterValue
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public bool AutoIncrease
        {
            get { return chkAutoIncrease.Checked; }
            set { chkAutoIncrease.Checked = value; }
        }

        private void InitializeComponent()
        {
            this.txtValue = new System.Windows.Forms.TextBox();
            this.chkAutoIncrease = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(12, 12);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(156, 20);
            this.txtValue.TabIndex = 0;
            // 
            // chkAutoIncrease
            // 
            this.chkAutoIncrease.Location = new System.Drawing.Point(12, 42);
            this.chkAutoIncrease.Name = "chkAutoIncrease";
            this.chkAutoIncrease.Size = new System.Drawing.Size(156, 24);
            this.chkAutoIncrease.TabIndex = 1;
            this.chkAutoIncrease.Text = "Auto increase";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(93, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // frmRegisterValue
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(180, 111);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.chkAutoIncrease);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegisterValue";
            this.ShowInTaskbar = false;
            this.Text = "Register Value";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
