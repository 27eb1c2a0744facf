/*
 * Hosts the list windows as MDI children and runs a Modbus slave network over TCP or a serial RTU
 * port. Each slave ID gets one SlaveStorage, created on first use and shared by every list window
 * with that ID. While connected, each storage is also added to the network as a slave, so the
 * master reads and writes the same points the windows show. A 500 ms timer toggles or increments
 * the points flagged in GlobalData and then refreshes every list. A master's reads and writes on a
 * storage are formatted into the message box, and project files save and rebuild the set of list
 * windows.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using NModbus;
using NModbus.Serial;

#endregion

namespace ModbusSlaveToolPC
{
    /// <summary>
    /// Main window: MDI container of the list windows, the Modbus slave connection and the message box.
    /// </summary>
    public class frmMain : System.Windows.Forms.Form
    {
//=======================fields=====================
        //--【for CustomModbusLogger】 read on every frame
        public bool enablePacketMonitoring = false;
        public bool enableDetailedMessages = false;

        // one SlaveStorage per slave ID, shared by the list windows of that ID
        private Dictionary<byte, SlaveStorage> storages = new Dictionary<byte, SlaveStorage>();

        // the slave network while connected
        private ModbusFactory modbusFactory;
        /// <summary>
        /// Null means disconnected; the connect button, Disconnect and SetListStorage all use this
        /// as the connection flag.
        /// </summary>
        private IModbusSlaveNetwork slaveNetwork;
        /// <summary>
        /// Cancelled by Disconnect to stop the ListenAsync loop started on connect.
        /// </summary>
        private CancellationTokenSource listenCancel;

        // look of the list windows
        private Font listFont;
        /// <summary>
        /// Kept here so that NewList gives later windows the same look as the open ones.
        /// </summary>
        private Color listBackColor = Color.White;
        private Color listForeColor = Color.Black;

        /// <summary>
        /// One Project object is reused across saves and opens; each call first points it at the
        /// chosen file.
        /// </summary>
        private Project project = new Project();

//=============controls definitions==================
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem slaveDefinitionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem backColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem foreColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem packetMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailedMessagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem masterCommandsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commandParserTestToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripComboBox cboConnectionType;
        private System.Windows.Forms.ToolStripLabel lblPort;
        private System.Windows.Forms.ToolStripComboBox cboPort;
        private System.Windows.Forms.ToolStripLabel lblBaudRate;
        private System.Windows.Forms.ToolStripComboBox cboBaudRate;
        private System.Windows.Forms.ToolStripButton btnConnect;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.ComponentModel.IContainer components = null;

//----------------------------------------------
        public frmMain()
        {
            InitializeComponent();
            // Moving from no selection to index 0 raises SelectedIndexChanged, so the port box
            // starts as TCP/IP with 502.
            cboConnectionType.SelectedIndex = 0;
        }

        private void frmMain_Load(object sender, System.EventArgs e)
        {
            // The app starts with one list window that has frmList's defaults; the timer then runs
            // every 500 ms.
            NewList().Show();
            timer1.Start();
        }

        private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Closing the main window, including through Exit, stops the slave network.
            Disconnect();
        }

//========================================================
        /// <summary>
        /// Appends a line to the message box; safe from any thread.
        /// </summary>
        public void AppendMessage(string text)
        {
            // Calls from the logger or the listen task's fault continuation arrive off the UI
            // thread. BeginInvoke posts the same call to the UI thread and returns without waiting
            // for it.
            if (txtMessage.InvokeRequired)
            {
                txtMessage.BeginInvoke(new Action<string>(AppendMessage), text);
                return;
            }
            txtMessage.AppendText(text + Environment.NewLine);
        }

        private IEnumerable<frmList> Lists()
        {
            // Any MDI child that is not a frmList is skipped.
            return MdiChildren.OfType<frmList>();
        }

        // a list window with frmList's own defaults, the current look and its slave's storage
        private frmList NewList()
        {
            frmList list = new frmList();
            list.MdiParent = this;
            list.SetStyle(listBackColor, listForeColor);
            if (listFont != null)
                list.SetFont(listFont);
            // Attaching the storage last means the window gets the storage of whatever SlaveID it
            // holds at creation.
            SetListStorage(list);
            return list;
        }

        // hands the window its slave's storage; while connected the slave ID answers the master
        private void SetListStorage(frmList list)
        {
            SlaveStorage storage;
            // Windows with the same slave ID share one storage, so a change in one window shows in
            // the others.
            if (!storages.TryGetValue(list.SlaveID, out storage))
            {
                storage = new SlaveStorage();
                // The four handlers are attached once, when the storage is first made. The lambdas
                // defer parsing of the data, so LogCommand can skip it for reads.
                storage.CoilDiscretes.StorageOperationOccurred += (s, e) =>
                    LogCommand("Coils", e.Operation, e.StartingAddress, e.Points.Length, () => ModbusCommandParser.ParseCoilData(e.Points));
                storage.CoilInputs.StorageOperationOccurred += (s, e) =>
                    LogCommand("Discrete Inputs", e.Operation, e.StartingAddress, e.Points.Length, () => ModbusCommandParser.ParseCoilData(e.Points));
                storage.HoldingRegisters.StorageOperationOccurred += (s, e) =>
                    LogCommand("Holding Registers", e.Operation, e.StartingAddress, e.Points.Length, () => ModbusCommandParser.ParseRegisterData(e.Points));
                storage.InputRegisters.StorageOperationOccurred += (s, e) =>
                    LogCommand("Input Registers", e.Operation, e.StartingAddress, e.Points.Length, () => ModbusCommandParser.ParseRegisterData(e.Points));
                storages.Add(list.SlaveID, storage);
            }
            list.DataStore = storage;
            // A window opened or re-targeted while connected is added to the running network at
            // once. Before connecting, btnConnect_Click adds every window's slave instead.
            if (slaveNetwork != null)
                slaveNetwork.AddSlave(modbusFactory.CreateSlave(list.SlaveID, storage));
        }

        // a master's read or write on a storage, while Master Commands is on
        private void LogCommand(string area, PointOperation operation, ushort startAddress, int length, Func<string> writeData)
        {
            // When Master Commands is unchecked, nothing is formatted and writeData is never
            // called.
            if (!GlobalData.DisplayMessage)
                return;
            bool write = operation == PointOperation.Write;
            // For a write, the points are parsed into text; for a read, a fixed note takes their
            // place.
            AppendMessage(ModbusCommandParser.FormatCommandInfo(area + (write ? " Write" : " Read"),
                startAddress, length, write ? writeData() : "Read operation, no write data"));
        }

//==========================================
// Connection
//==========================================
        private void btnConnect_Click(object sender, System.EventArgs e)
        {
            // The same button both connects and disconnects, depending on whether a network
            // exists.
            if (slaveNetwork != null)
            {
                Disconnect();
                return;
            }
            try
            {
                string connectionType = cboConnectionType.Text;
                // A new factory is made on each connect, so the logger carries the connection type
                // chosen this time and can read the monitoring flags from this form.
                modbusFactory = new ModbusFactory(logger: new CustomModbusLogger(AppendMessage, connectionType, this));
                if (connectionType == "TCP/IP")
                {
                    // Listens on all local interfaces. Non-numeric port text makes int.Parse
                    // throw, and the catch below reports it.
                    TcpListener listener = new TcpListener(IPAddress.Any, int.Parse(cboPort.Text));
                    listener.Start();
                    slaveNetwork = modbusFactory.CreateSlaveNetwork(listener);
                }
                else
                {
                    // Uses 8 data bits, no parity and one stop bit, at the baud rate typed in the
                    // box.
                    SerialPort port = new SerialPort(cboPort.Text, int.Parse(cboBaudRate.Text), Parity.None, 8, StopBits.One);
                    // a silent gap ends an RTU frame
                    port.ReadTimeout = 50;
                    port.Open();
                    slaveNetwork = modbusFactory.CreateRtuSlaveNetwork(new SerialPortAdapter(port));
                }
                // Windows opened before connecting only got a storage, so each one's slave ID is
                // added to the new network here.
                foreach (frmList list in Lists())
                    SetListStorage(list);
                listenCancel = new CancellationTokenSource();
                // The continuation runs only if listening faults. It may run off the UI thread,
                // which AppendMessage handles.
                slaveNetwork.ListenAsync(listenCancel.Token).ContinueWith(
                    t => AppendMessage("[ERROR] " + t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
                btnConnect.Text = "Disconnect";
                // The chained assignment locks all three connection boxes while connected.
                cboConnectionType.Enabled = cboPort.Enabled = cboBaudRate.Enabled = false;
                AppendMessage("Connected: " + connectionType + " " + cboPort.Text);
            }
            catch (Exception ex)
            {
                // Any failure leaves the form disconnected, so the button still reads Connect.
                slaveNetwork = null;
                AppendMessage("[ERROR] " + ex.Message);
            }
        }

        private void Disconnect()
        {
            if (slaveNetwork == null)
                return;
            // The listen loop is cancelled before the network it uses is disposed.
            listenCancel.Cancel();
            slaveNetwork.Dispose();
            slaveNetwork = null;
            btnConnect.Text = "Connect";
            cboConnectionType.Enabled = cboPort.Enabled = cboBaudRate.Enabled = true;
            AppendMessage("Disconnected");
        }

        private void cboConnectionType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // TCP/IP offers no list, only the default port 502. Serial lists the machine's COM
            // ports, selects the first one, or leaves the text empty if there are none.
            cboPort.Items.Clear();
            if (cboConnectionType.Text == "TCP/IP")
            {
                cboPort.Text = "502";
                return;
            }
            cboPort.Items.AddRange(SerialPort.GetPortNames());
            cboPort.Text = cboPort.Items.Count > 0 ? cboPort.Items[0].ToString() : "";
        }

//==========================================
// Timer: auto change / auto increase, then the lists
//==========================================
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The loop bound comes from Data_DO's length, and Data_DI, Data_AO and Data_AI are
            // indexed with the same a. Every storage gets the same changes at the same addresses.
            for (int a = 0; a < GlobalData.Data_DO.Length; a++)
            {
                foreach (SlaveStorage storage in storages.Values)
                {
                    ushort address = (ushort)a;
                    if (GlobalData.Data_DO[a])
                        storage.CoilDiscretes[address] = !storage.CoilDiscretes[address];
                    if (GlobalData.Data_DI[a])
                        storage.CoilInputs[address] = !storage.CoilInputs[address];
                    // ushort increments wrap, so a register at 65535 becomes 0 on the next tick.
                    if (GlobalData.Data_AO[a])
                        storage.HoldingRegisters[address]++;
                    if (GlobalData.Data_AI[a])
                        storage.InputRegisters[address]++;
                }
            }
            // Lists refresh after the changes, so each tick shows the new values.
            foreach (frmList list in Lists())
                list.ListUpdate();
        }

//==========================================
// Menus
//==========================================
        private void openProjectToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Cancelling the dialog leaves the current windows untouched. Errors are shown in a
            // message box rather than passed on.
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                OpenProject(openFileDialog1.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void saveProjectToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                SaveProject(saveFileDialog1.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SaveProject(string fileName)
        {
            project.ProjectFilePath = fileName;
            // The project's window entries are rebuilt from the open lists on every save.
            project.ClearWindows();
            int i = 0;
            foreach (frmList list in Lists())
            {
                // Keys run Window0, Window1 and so on in MDI child order; OpenProject reads the
                // same keys from 0 up to WindowCount.
                string key = "Window" + i++;
                project.SetListSetting(key, "SlaveID", list.SlaveID.ToString());
                project.SetListSetting(key, "FCCode", list.FCCode.ToString());
                project.SetListSetting(key, "StartAddress", list.StartAddress.ToString());
                project.SetListSetting(key, "DataLength", list.DataLength.ToString());
                // Every row below DataLength must exist in lvData. Column 3 holds the description
                // and column 2 the value text.
                for (int row = 0; row < list.DataLength; row++)
                {
                    project.SetDescription(key, row, list.lvData.Items[row].SubItems[3].Text);
                    project.SetDataType(key, row, list.DataTypeList[row]);
                    project.SetCellValue(key, row, list.lvData.Items[row].SubItems[2].Text);
                }
            }
            project.Save();
        }

        // a file that is not XML throws before any window is closed
        public void OpenProject(string fileName)
        {
            project.ProjectFilePath = fileName;
            // ToArray takes the list of windows before any of them closes.
            foreach (frmList list in Lists().ToArray())
                list.Close();
            for (int i = 0; i < project.WindowCount(); i++)
            {
                string key = "Window" + i;
                frmList list = NewList();
                // byte.Parse throws for IDs above 255 or non-numeric text. Windows already opened
                // by this loop then stay open.
                list.SlaveID = byte.Parse(project.GetListSetting(key, "SlaveID"));
                list.FCCode = int.Parse(project.GetListSetting(key, "FCCode"));
                list.StartAddress = ushort.Parse(project.GetListSetting(key, "StartAddress"));
                list.DataLength = ushort.Parse(project.GetListSetting(key, "DataLength"));
                // Called again now that SlaveID holds the saved value, since NewList attached the
                // storage for the default ID.
                SetListStorage(list);
                for (int row = 0; row < list.DataLength; row++)
                {
                    list.Description.Add(project.GetDescription(key, row));
                    list.DataTypeList[row] = project.GetDataType(key, row);
                }
                list.Show();
                // Value cells are filled after Show. ApplyListValuesToDataStore then copies them
                // into the slave storage, so the master reads the saved values.
                for (int row = 0; row < list.DataLength; row++)
                    list.lvData.Items[row].SubItems[2].Text = project.GetCellValue(key, row);
                list.ApplyListValuesToDataStore();
            }
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void newToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            NewList().Show();
        }

        private void slaveDefinitionToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // This is a no-op when no list window is active.
            frmList list = ActiveMdiChild as frmList;
            if (list == null)
                return;
            frmSlaveDefinition dlg = new frmSlaveDefinition();
            dlg.SlaveID = list.SlaveID;
            dlg.FCCode = list.FCCode;
            dlg.StartAddress = list.StartAddress;
            dlg.DataLength = list.DataLength;
            // The dialog starts from the active window's current settings, and they are copied
            // back only on OK.
            dlg.IsClearAllDes = list.IsClearAllDes;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                list.SlaveID = dlg.SlaveID;
                list.FCCode = dlg.FCCode;
                list.StartAddress = dlg.StartAddress;
                list.DataLength = dlg.DataLength;
                list.IsClearAllDes = dlg.IsClearAllDes;
                // A changed slave ID needs its own storage, attached before the list reloads its
                // rows.
                SetListStorage(list);
                list.ReloadList();
            }
        }

        private void fontToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (fontDialog1.ShowDialog() != DialogResult.OK)
                return;
            // The font is kept so that windows opened later get it too.
            listFont = fontDialog1.Font;
            foreach (frmList list in Lists())
                list.SetFont(listFont);
        }

        private void backColorToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (colorDialog1.ShowDialog() != DialogResult.OK)
                return;
            listBackColor = colorDialog1.Color;
            foreach (frmList list in Lists())
                list.SetBackColor(listBackColor);
        }

        private void foreColorToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (colorDialog1.ShowDialog() != DialogResult.OK)
                return;
            // Back and fore color share one ColorDialog, which opens on the last color picked.
            listForeColor = colorDialog1.Color;
            foreach (frmList list in Lists())
                list.SetForeColor(listForeColor);
        }

        private void monitorToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e)
        {
            // All three Monitor items share this handler, and each change re-reads every check.
            enablePacketMonitoring = packetMonitorToolStripMenuItem.Checked;
            enableDetailedMessages = detailedMessagesToolStripMenuItem.Checked;
            GlobalData.DisplayMessage = masterCommandsToolStripMenuItem.Checked;
        }

        private void commandParserTestToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Runs the command parser test, then simulates master commands.
            ModbusDebugTest.TestCommandParser();
            ModbusDebugTest.SimulateMasterCommands();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds timer1.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    	//---------Windows Form 設計工具支援的成員變數宣告與初始化--
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.slaveDefinitionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.foreColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.packetMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailedMessagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.masterCommandsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandParserTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.cboConnectionType = new System.Windows.Forms.ToolStripComboBox();
            this.lblPort = new System.Windows.Forms.ToolStripLabel();
            this.cboPort = new System.Windows.Forms.ToolStripComboBox();
            this.lblBaudRate = new System.Windows.Forms.ToolStripLabel();
            this.cboBaudRate = new System.Windows.Forms.ToolStripComboBox();
            this.btnConnect = new System.Windows.Forms.ToolStripButton();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.setupToolStripMenuItem,
            this.displayToolStripMenuItem,
            this.monitorToolStripMenuItem,
            this.debugToolStripMenuItem});
            this.menuStrip1.MdiWindowListItem = this.windowToolStripMenuItem;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openProjectToolStripMenuItem,
            this.saveProjectToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openProjectToolStripMenuItem
            // 
            this.openProjectToolStripMenuItem.Name = "openProjectToolStripMenuItem";
            this.openProjectToolStripMenuItem.Text = "Open Project...";
            this.openProjectToolStripMenuItem.Click += new System.EventHandler(this.openProjectToolStripMenuItem_Click);
            // 
            // saveProjectToolStripMenuItem
            // 
            this.saveProjectToolStripMenuItem.Name = "saveProjectToolStripMenuItem";
            this.saveProjectToolStripMenuItem.Text = "Save Project...";
            this.saveProjectToolStripMenuItem.Click += new System.EventHandler(this.saveProjectToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Text = "Window";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.slaveDefinitionToolStripMenuItem});
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Text = "Setup";
            // 
            // slaveDefinitionToolStripMenuItem
            // 
            this.slaveDefinitionToolStripMenuItem.Name = "slaveDefinitionToolStripMenuItem";
            this.slaveDefinitionToolStripMenuItem.Text = "Slave Definition...";
            this.slaveDefinitionToolStripMenuItem.Click += new System.EventHandler(this.slaveDefinitionToolStripMenuItem_Click);
            // 
            // displayToolStripMenuItem
            // 
            this.displayToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fontToolStripMenuItem,
            this.backColorToolStripMenuItem,
            this.foreColorToolStripMenuItem});
            this.displayToolStripMenuItem.Name = "displayToolStripMenuItem";
            this.displayToolStripMenuItem.Text = "Display";
            // 
            // fontToolStripMenuItem
            // 
            this.fontToolStripMenuItem.Name = "fontToolStripMenuItem";
            this.fontToolStripMenuItem.Text = "Font...";
            this.fontToolStripMenuItem.Click += new System.EventHandler(this.fontToolStripMenuItem_Click);
            // 
            // backColorToolStripMenuItem
            // 
            this.backColorToolStripMenuItem.Name = "backColorToolStripMenuItem";
            this.backColorToolStripMenuItem.Text = "Back Color...";
            this.backColorToolStripMenuItem.Click += new System.EventHandler(this.backColorToolStripMenuItem_Click);
            // 
            // foreColorToolStripMenuItem
            // 
            this.foreColorToolStripMenuItem.Name = "foreColorToolStripMenuItem";
            this.foreColorToolStripMenuItem.Text = "Fore Color...";
            this.foreColorToolStripMenuItem.Click += new System.EventHandler(this.foreColorToolStripMenuItem_Click);
            // 
            // monitorToolStripMenuItem
            // 
            this.monitorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.packetMonitorToolStripMenuItem,
            this.detailedMessagesToolStripMenuItem,
            this.masterCommandsToolStripMenuItem});
            this.monitorToolStripMenuItem.Name = "monitorToolStripMenuItem";
            this.monitorToolStripMenuItem.Text = "Monitor";
            // 
            // packetMonitorToolStripMenuItem
            // 
            this.packetMonitorToolStripMenuItem.CheckOnClick = true;
            this.packetMonitorToolStripMenuItem.Name = "packetMonitorToolStripMenuItem";
            this.packetMonitorToolStripMenuItem.Text = "Packet Monitor";
            this.packetMonitorToolStripMenuItem.CheckedChanged += new System.EventHandler(this.monitorToolStripMenuItem_CheckedChanged);
            // 
            // detailedMessagesToolStripMenuItem
            // 
            this.detailedMessagesToolStripMenuItem.CheckOnClick = true;
            this.detailedMessagesToolStripMenuItem.Name = "detailedMessagesToolStripMenuItem";
            this.detailedMessagesToolStripMenuItem.Text = "Detailed Messages";
            this.detailedMessagesToolStripMenuItem.CheckedChanged += new System.EventHandler(this.monitorToolStripMenuItem_CheckedChanged);
            // 
            // masterCommandsToolStripMenuItem
            // 
            this.masterCommandsToolStripMenuItem.Checked = true;
            this.masterCommandsToolStripMenuItem.CheckOnClick = true;
            this.masterCommandsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.masterCommandsToolStripMenuItem.Name = "masterCommandsToolStripMenuItem";
            this.masterCommandsToolStripMenuItem.Text = "Master Commands";
            this.masterCommandsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.monitorToolStripMenuItem_CheckedChanged);
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commandParserTestToolStripMenuItem});
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            this.debugToolStripMenuItem.Text = "Debug";
            // 
            // commandParserTestToolStripMenuItem
            // 
            this.commandParserTestToolStripMenuItem.Name = "commandParserTestToolStripMenuItem";
            this.commandParserTestToolStripMenuItem.Text = "Command Parser Test";
            this.commandParserTestToolStripMenuItem.Click += new System.EventHandler(this.commandParserTestToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cboConnectionType,
            this.lblPort,
            this.cboPort,
            this.lblBaudRate,
            this.cboBaudRate,
            this.btnConnect});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.TabIndex = 1;
            // 
            // cboConnectionType
            // 
            this.cboConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboConnectionType.Items.AddRange(new object[] {
            "TCP/IP",
            "Serial"});
            this.cboConnectionType.Name = "cboConnectionType";
            this.cboConnectionType.SelectedIndexChanged += new System.EventHandler(this.cboConnectionType_SelectedIndexChanged);
            // 
            // lblPort
            // 
            this.lblPort.Name = "lblPort";
            this.lblPort.Text = "Port";
            // 
            // cboPort
            // 
            this.cboPort.Name = "cboPort";
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Text = "Baud";
            // 
            // cboBaudRate
            // 
            this.cboBaudRate.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.cboBaudRate.Name = "cboBaudRate";
            this.cboBaudRate.Size = new System.Drawing.Size(80, 23);
            this.cboBaudRate.Text = "9600";
            // 
            // btnConnect
            // 
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // txtMessage
            // 
            this.txtMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessage.Size = new System.Drawing.Size(900, 160);
            this.txtMessage.TabIndex = 2;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(900, 700);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.Text = "Modbus Slave Tool";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
