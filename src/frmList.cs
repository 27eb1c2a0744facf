/*
 * Shows one block of a Modbus slave's data table (coils, discrete inputs, holding registers or
 * input registers) as rows in a ListView, one row per address from StartAddress for DataLength
 * rows. The main window sets SlaveID, FCCode, StartAddress, DataLength, Description and DataStore,
 * then ReloadList builds the rows; ListUpdate later reads SlaveStorage and formats each row by its
 * code in DataTypeList. ReloadList has to run before ListUpdate or SetValue, because those index
 * lvData.Items up to DataLength-1. Edits come from a double-click or the context menu: SetValue
 * writes SlaveStorage and the GlobalData flag arrays, and SetDescription edits Description. The
 * type menu items set DataTypeList and mark covered rows with "-", and ApplyListValuesToDataStore
 * parses the displayed texts back into the store.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using NModbus;		//--[NModbus]--

#endregion

namespace ModbusSlaveToolPC
{
    /// <summary>
    /// 從機資料清單顯示視窗。
    /// 負責顯示 FC01/02/03/04 的暫存器區塊，並處理單一暫存器/線圈的讀寫值修改。
    /// 修改值時會同步寫回 SlaveStorage（即實際 Modbus 資料表）。
    /// </summary>
    public class frmList : System.Windows.Forms.Form
    {
//=======================変数の定義=====================
        //--【位置】 窗体显示位置相关
        private int xLocate = 0;            // 子窗口左上角 X 坐标（屏幕坐标）
        /// <summary>
        /// Both coordinates are taken from the cursor on a double-click and used as the manual
        /// position of the value and description dialogs. The load handler resets them to 0, so a
        /// dialog opened from the menu before any double-click appears at the screen origin.
        /// </summary>
        private int yLocate = 0;            // 子窗口左上角 Y 坐标（屏幕坐标）
        
        //--【定数】 
        private const int cInputRegister = 1;
        /// <summary>
        /// Selector passed to GetDataStore and GetDataStoreBool. The value 1 picks InputRegisters
        /// or CoilInputs, and any other value picks HoldingRegisters or CoilDiscretes, so FC02
        /// reuses cInputRegister and FC01 reuses cHoldingRegister for the bit tables.
        /// </summary>
        private const int cHoldingRegister = 0;
        
        //--【from main】
        // 描述文字
        public List<string> Description = new List<string>();

        //--【来自外部的設定】
        private byte slaveID = 1;           // Slave ID，由 main 窗口設定
        /// <summary>
        /// Only codes 1 to 4 are handled by the switches below. Any other value leaves the header
        /// text, Base 1 offset and menu enablement unchanged, and ListUpdate then writes no values.
        /// </summary>
        private int iFCCode = 4;            // Function Code：01 / 02 / 03 / 04
        private ushort StartAddress_base0 = 0; // 起始位址（Base 0）
        /// <summary>
        /// Recomputed by ReloadList from the Base 0 start and the FC offset, with a ushort cast
        /// that wraps. For example, FC03 with a start of 30000 gives 40001+30000=70001, which is
        /// stored as 4465.
        /// </summary>
        private ushort StartAddress_base1 = 0; // 起始位址（Base 1）
        /// <summary>
        /// Row count used by ReloadList, by the Description trim and by every loop in ListUpdate,
        /// SwitchDisplay and ApplyListValuesToDataStore.
        /// </summary>
        private ushort iDataLength = 10;    // 顯示的暫存器數量
        private int iDisplayFormatType = 0; // 顯示格式類型
        /// <summary>
        /// When true, ReloadList empties Description before building rows, so every description
        /// cell starts blank.
        /// </summary>
        private bool bIsClearAllDes = false; // 同步時是否清除所有描述 (set by main Form)
        private bool bIsBase1 = false;       // 位址顯示是否為 Base 1 (set by main Form)

        // 每個暫存器項目的資料型態（索引 = Channel index）
        public int[] DataTypeList = new int[1024].Select(r => 1).ToArray<int>();
        
        // 選取操作記錄
        private ListViewItem selectedItem;
        
        //-- Modbus data mapping.
        private SlaveStorage dataStore;    // 指向實際 Modbus 資料表

//=============controls definitions==================
        // main layout controls
        private System.Windows.Forms.TextBox txtSetting;   // 顯示「Slave ID / FC / 位址類型」標題列
        private System.Windows.Forms.TextBox txtErrorMsg;  // 顯示異常訊息（預設隱藏）
        
        // LIST
        private System.Windows.Forms.ColumnHeader chStartAddress;  // 欄：位址 Base 0 + (0xHex)
        private System.Windows.Forms.ColumnHeader chDefinition;    // 欄：位址 Base 1（如 40001）
        private System.Windows.Forms.ColumnHeader chValue;         // 欄：當前值
        private System.Windows.Forms.ColumnHeader chDescription;   // 欄：描述文字
        /// <summary>
        /// Column and SubItems order: 0 is the Base 0 address with hex, 1 the Base 1 address, 2 the
        /// value, 3 the description, 4 the data-type name. Item.Text is SubItems[0], so the indexes
        /// used throughout match the columns.
        /// </summary>
        public System.Windows.Forms.ListView lvData;               // 顯示暫存器資料的清單檢視
        
        //contextMenu controls
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;       // 右鍵選單
        private System.Windows.Forms.ToolStripMenuItem setValueToolStripMenuItem; // Set Value
        private System.Windows.Forms.ToolStripMenuItem descriptionToolStripMenuItem; // Description
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;     // 分隔線
        /// <summary>
        /// The FCCode setter disables these seven type items for FC01/02 and enables them for
        /// FC03/04.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem bitIntToolStripMenuItem;   // 16 Bit Int
        private System.Windows.Forms.ToolStripMenuItem bitUnsignedIntToolStripMenuItem; // 16 Bit Uint
        private System.Windows.Forms.ToolStripMenuItem hexToolStripMenuItem;      // Hex
        private System.Windows.Forms.ToolStripMenuItem bitIntToolStripMenuItem1;  // 32 Bit Int
        private System.Windows.Forms.ToolStripMenuItem bitUnsighedIntToolStripMenuItem; // 32 Bit Uint
        private System.Windows.Forms.ToolStripMenuItem floatToolStripMenuItem;    // 32 Bit Float
        private System.Windows.Forms.ToolStripMenuItem bitDoubleToolStripMenuItem;// 64 Bit Double
        private System.Windows.Forms.ColumnHeader chDataType;                     // 欄：資料型態名稱
        private System.ComponentModel.IContainer components = null;
		
//----------------------------------------------
        public frmList()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the form first loads and builds the rows from the current settings. FCCode,
        /// StartAddress, DataLength and Description therefore need to be set before the form is
        /// shown.
        /// </summary>
        private void frmList_Load(object sender, System.EventArgs e)
        {
            xLocate = 0;
            yLocate = 0;
            ReloadList();
        }

//========================================================
//-- 外部にアクセスする機能、例：読み書きのアクセスなど

//------from main------
        public byte SlaveID
        {
            get { return slaveID; }
            // The setter rewrites the header from the current iFCCode, so setting FCCode
            // afterwards leaves the header stale until ReloadList runs. ReloadList then writes its
            // own wording, for example "Coils" instead of "CoilDiscretes".
            set
            {
                slaveID = value;
                if (iFCCode == 1)
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, DO, CoilDiscretes", slaveID, iFCCode);
                else if (iFCCode == 2)
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, DI, CoilInputs", slaveID, iFCCode);
                else if (iFCCode == 3)
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, AO, HoldingRegisters", slaveID, iFCCode);
                else if (iFCCode == 4)
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, AI, InputRegisters", slaveID, iFCCode);
            }
        }
        
        /// <summary>
        /// Setting the code only toggles the data-type menu items. The header, column layout and
        /// Base 1 numbers change only when ReloadList runs afterwards.
        /// </summary>
        public int FCCode
        {
            get { return iFCCode; }
            set
            {
                iFCCode = value;
                // A value outside 1 to 4 matches no case and leaves every menu item in its
                // previous state.
                switch (iFCCode)
                {
                    case 1:
                    case 2:
                        bitIntToolStripMenuItem.Enabled = false;
                        bitUnsignedIntToolStripMenuItem.Enabled = false;
                        hexToolStripMenuItem.Enabled = false;
                        bitIntToolStripMenuItem1.Enabled = false;
                        bitUnsighedIntToolStripMenuItem.Enabled = false;
                        floatToolStripMenuItem.Enabled = false;
                        bitDoubleToolStripMenuItem.Enabled = false;
                        break;
                    case 3:
                    case 4:
                        bitIntToolStripMenuItem.Enabled = true;
                        bitUnsignedIntToolStripMenuItem.Enabled = true;
                        hexToolStripMenuItem.Enabled = true;
                        bitIntToolStripMenuItem1.Enabled = true;
                        bitUnsighedIntToolStripMenuItem.Enabled = true;
                        floatToolStripMenuItem.Enabled = true;
                        bitDoubleToolStripMenuItem.Enabled = true;
                        break;
                }
            }
        }
        
        /// <summary>
        /// Stores the raw Base 0 start only; the Base 1 number shown in the list is not recomputed
        /// until ReloadList runs.
        /// </summary>
        public ushort StartAddress
        {
            get { return StartAddress_base0; } // Always Base 0 internally
            set { StartAddress_base0 = value; }
        }
        
        /// <summary>
        /// Changing the length adds or removes no rows by itself. Call ReloadList before ListUpdate
        /// or SetValue, or their row indexing can go past the last item.
        /// </summary>
        public ushort DataLength
        {
            get { return iDataLength;}
            set { iDataLength = value;}
        }
        
        public int DisplayFormatType
        {
            get { return iDisplayFormatType; } 
            set { iDisplayFormatType = value;}
        }
        
        public bool IsClearAllDes
        {
            get { return bIsClearAllDes; }
            set { bIsClearAllDes = value; }
        }
        
        public bool IsBase1
        {
            get { return bIsBase1; }
            set { bIsBase1 = value; }
        }
        
//---------------------------------
        public void SetBackColor(Color c1)
        {
            // The header line, error line and list get the same colour together; SetStyle does the
            // same for both colours in one call.
            txtSetting.BackColor = c1;
            txtErrorMsg.BackColor = c1;
            lvData.BackColor = c1;
        }
        public void SetFont(Font f)
        {
            txtSetting.Font = f;
            txtErrorMsg.Font = f;
            lvData.Font = f;
        }
        public void SetForeColor(Color c2)
        {
            txtSetting.ForeColor = c2;
            txtErrorMsg.ForeColor = c2;
            lvData.ForeColor = c2;
        }
        /// <summary>
        /// Equivalent to calling SetBackColor and then SetForeColor.
        /// </summary>
        public void SetStyle(Color c1, Color c2)
        {
            txtSetting.BackColor = c1;
            txtErrorMsg.BackColor = c1;
            lvData.BackColor = c1;
            txtSetting.ForeColor = c2;
            txtErrorMsg.ForeColor = c2;
            lvData.ForeColor = c2;
        }
        
        /// <summary>
        /// 重新建立暫存器顯示清單。
        /// 依據 FC 類型決定 Base1 起始位址（0+1 / 10001 / 30001 / 40001），
        /// 並依 DataLength 產生對應數量的 ListViewItem。
        /// </summary>
        public void ReloadList()
        {
            // Replaces any header text that the SlaveID setter wrote earlier; codes outside 1 to 4
            // keep the old text.
            switch (iFCCode)
            {
                case 1:
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, DO, Coils", slaveID, iFCCode);
                    break;
                case 2:
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, DI, Discrete Inputs", slaveID, iFCCode);
                    break;
                case 3:
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, AO, Holding Registers", slaveID, iFCCode);
                    break;
                case 4:
                    txtSetting.Text = String.Format("Slave ID = {0}, FC = {1:00}, AI, Input Registers", slaveID, iFCCode);
                    break;
            }
            // Removes every row, including the placeholder row that InitializeComponent adds.
            // Values show "0" and the type column is blank until ListUpdate and the type menu
            // refill them, but DataTypeList keeps its per-row codes across the reload.
            lvData.Items.Clear();
            
            // Column titles and widths depend on FCCode, so they are set before the rows are
            // added.
            SetColumnsTitle();
            
            // Always calculate Base 1 based on Base 0
            switch (FCCode)
            {
                // FC01 starts at 1, FC02 at 10001, FC03 at 40001 and FC04 at 30001. For example,
                // FC02 with a Base 0 start of 5 gives 10006.
                case 1: StartAddress_base1 = (ushort)(1 + StartAddress_base0); break;
                case 2: StartAddress_base1 = (ushort)(10001 + StartAddress_base0); break;
                case 3: StartAddress_base1 = (ushort)(40001 + StartAddress_base0); break;
                case 4: StartAddress_base1 = (ushort)(30001 + StartAddress_base0); break;
            }
            
            if (IsClearAllDes)
            {
                Description.Clear();
            }
            
            // Trims Description to at most DataLength entries; for example, 12 entries with
            // DataLength 10 drops entries 10 and 11. A shorter list is left as it is, and the rows
            // beyond it get empty description text below.
            if ((Description.Count - DataLength) > 0)
            {
                Description.RemoveRange(DataLength, Description.Count - DataLength);
            }
            
            // Row i always stands for address StartAddress_base0 + i, and every other method maps
            // rows to addresses the same way.
            for (int i = 0; i < DataLength; i++)
            {
                ListViewItem Item = new ListViewItem();
                ListViewItem.ListViewSubItem sub1 = new ListViewItem.ListViewSubItem();
                ListViewItem.ListViewSubItem sub2 = new ListViewItem.ListViewSubItem();
                ListViewItem.ListViewSubItem sub3 = new ListViewItem.ListViewSubItem();
                ListViewItem.ListViewSubItem sub4 = new ListViewItem.ListViewSubItem();

                // "D2" pads to at least two digits and "X2" to at least two hex digits. For
                // example, a start of 10 and row 5 gives "15 (0x0F)". The sum is an int, so it is
                // not wrapped; 65535+1 prints "65536 (0x10000)".
                Item.Text = (StartAddress_base0 + i).ToString("D2") + " (0x" + (StartAddress_base0 + i).ToString("X2") + ")"; //--- index
                // Five-digit padding: FC01 row 0 at start 0 shows "00001  =", and FC04 row 2 at
                // start 0 shows "30003  =".
                sub1.Text = (StartAddress_base1 + i).ToString("00000") + "  ="; //--- 位址
                // A placeholder until ListUpdate reads the real value from the store.
                sub2.Text = "0";
                // Row i gets Description[i] only when the list has that entry; otherwise its
                // description stays empty.
                if (Description.Count > 0)
                {
                    if (Description.Count > i)
                        sub3.Text = Description[i];
                }
                
                // The add order must match the columns, since SwitchDisplay writes SubItems[2],
                // SetDescription reads SubItems[3] and the type handlers write SubItems[4].
                Item.SubItems.Add(sub1);		//- 位址
                Item.SubItems.Add(sub2);		//- 值
                Item.SubItems.Add(sub3);		//- 說明字串
                Item.SubItems.Add(sub4);		//--= 資料形態
                lvData.Items.Add(Item);
            }
        }

        /// <summary>
        /// Sets fixed widths for columns 0, 1, 3 and 4, leaving the value column at its current
        /// width. For FC01/02 it hides the data-type column by giving it width 0, which matches
        /// those codes having their type menu items disabled; for FC03/04 the column stays 150
        /// wide.
        /// </summary>
        private void SetColumnsTitle()
        {
            lvData.Columns[0].Width = 100;
            lvData.Columns[1].Width = 100;
            lvData.Columns[3].Width = 200;
            lvData.Columns[4].Width = 150;
            switch (FCCode)
            {
                case 1:
                    lvData.Columns[0].Text = "Base 0";
                    lvData.Columns[1].Text = "Base 1";
                    lvData.Columns[4].Width = 0;
                    break;
                case 2:
                    lvData.Columns[0].Text = "Base 0";
                    lvData.Columns[1].Text = "Base 1";
                    lvData.Columns[4].Width = 0;
                    break;
                case 3:
                    lvData.Columns[0].Text = "Base 0";
                    lvData.Columns[1].Text = "Base 1";
                    break;
                case 4:
                    lvData.Columns[0].Text = "Base 0";
                    lvData.Columns[1].Text = "Base 1";
                    break;
            }
        }
        
        /// <summary>
        /// 從 SlaveStorage 讀取資料並刷新清單顯示。
        /// </summary>
        public bool ListUpdate()
        {
            // Returns true on every path: with no store attached, after a successful refresh, and
            // after a caught exception. Failures are reported only through txtErrorMsg, not
            // through the result.
            if (dataStore == null)
                return true;
            else
            {
			try
			{
			    ushort [] usrData;
			    bool[] boolData;
			    
                // Reads DataLength values from the Base 0 start and formats them into column 2. If
                // lvData has fewer rows than DataLength, the Items indexer throws and the message
                // lands in txtErrorMsg.
                switch (FCCode)
                {
                    case 4:
                        usrData = GetDataStore(cInputRegister, StartAddress_base0, DataLength);
                        SwitchDisplay(usrData);
                        break;
                    case 3:
                        usrData = GetDataStore(cHoldingRegister, StartAddress_base0, DataLength);
                        SwitchDisplay(usrData);
                        break;
                    case 2:
                        // FC02 reads CoilInputs and FC01 reads CoilDiscretes, through the selector
                        // constants; each bit is shown as the text "1" or "0".
                        boolData = GetDataStoreBool(cInputRegister, StartAddress_base0, DataLength);
                        for (int i = 0; i < DataLength; i++)
                        if (boolData[i])
                            lvData.Items[i].SubItems[2].Text = "1";
                        else
                            lvData.Items[i].SubItems[2].Text = "0";
                        break;
                    case 1:
                        boolData = GetDataStoreBool(cHoldingRegister, StartAddress_base0, DataLength);
                        for (int i = 0; i < DataLength; i++)
                        if (boolData[i])
                            lvData.Items[i].SubItems[2].Text = "1";
                        else
                            lvData.Items[i].SubItems[2].Text = "0";
                        break;
                }
                // Reached only when the whole switch finishes without an exception, so an earlier
                // error message stays visible until a refresh succeeds.
                txtErrorMsg.Visible = false;
			}
			catch (Exception ex)
			{
			    // Errors are shown in txtErrorMsg above the rows until a refresh succeeds.
			    txtErrorMsg.Text = ex.Message + "," + ex.GetType().Name;
			    txtErrorMsg.Visible = true;
			}
            // Processes pending window messages before returning, so the updated rows repaint and
            // queued clicks run. A handler such as SetValue can therefore run inside this call.
            Application.DoEvents();
            return true;
            }
        }
        
        /// <summary>
        /// 依 DataTypeList 設定顯示順序的格式轉換，將 ushort 原始值轉為字串。
        /// 支援 16/32/64 bit 以及 int、float、double 等型態。
        /// </summary>
        public void SwitchDisplay(ushort[] data)
        {
            // DataTypeList is indexed by row position, not by address. A type chosen for row 3
            // stays on row 3 after StartAddress changes.
            for (int i = 0; i < DataLength; ++i)
            {
                // Codes are 0 hex, 1 signed 16-bit, 2 unsigned 16-bit, 3 signed 32-bit, 5 unsigned
                // 32-bit, 7 float and 9 double. Any other code leaves the row's text unchanged.
                switch (DataTypeList[i])
                {
                    case 0:
                        // Four hex digits with no prefix; for example, 4660 shows as "1234".
                        lvData.Items[i].SubItems[2].Text = data[i].ToString("X4");
                        break;
                    case 1:
                        // Reinterprets the word as signed, so 0xFFFF shows -1 and 0x7FFF shows
                        // 32767.
                        lvData.Items[i].SubItems[2].Text = ((short)data[i]).ToString();
                        break;
                    case 2:
                        lvData.Items[i].SubItems[2].Text = data[i].ToString();
                        break;
                    case 3:
                        // The first row holds the high word. For example, 0x0001 and 0x0002 give
                        // 65538, and 0xFFFF and 0xFFFE give -2. The partner row shows "-", and ++i
                        // together with the loop increment moves on to the row after it.
                        lvData.Items[i].SubItems[2].Text = ((int)((data[i] << 16) | data[i + 1])).ToString();
                        lvData.Items[i+1].SubItems[2].Text = "-";
                        ++i;
                        break;
                    case 5:
                        // Same high-word-first join as code 3, reinterpreted as unsigned, so
                        // 0xFFFF and 0xFFFE show 4294967294.
                        lvData.Items[i].SubItems[2].Text = ((uint)((data[i] << 16) | data[i + 1])).ToString();
                        lvData.Items[i + 1].SubItems[2].Text = "-";
                        ++i;
                        break;
                    case 7:
                        float[] numFloat = new float[2];
                        // The offset is in bytes, so i*2 starts at word i. BlockCopy takes the raw
                        // bytes of two words, so on a little-endian host the first row supplies
                        // the low 16 bits, the opposite word order to codes 3 and 5. For example,
                        // 1.0f is stored as 0x0000 then 0x3F80.
                        System.Buffer.BlockCopy(data, (i * 2), numFloat, 0, 4);
                        lvData.Items[i].SubItems[2].Text = numFloat[0].ToString("0.0000");
                        lvData.Items[i + 1].SubItems[2].Text = "-";
                        ++i;
                        break;
                    case 9:
                        double[] numDouble = new double[2];
                        // Four words are joined with the first row as the lowest 16 bits on a
                        // little-endian host; for example, 1.0 is stored as 0, 0, 0, 0x3FF0. Three
                        // ++i plus the loop increment skip the three rows marked "-".
                        System.Buffer.BlockCopy(data, i * 2, numDouble, 0, 8);
                        lvData.Items[i].SubItems[2].Text = numDouble[0].ToString("0.0000");
                        lvData.Items[i + 1].SubItems[2].Text = "-";
                        lvData.Items[i + 2].SubItems[2].Text = "-";
                        lvData.Items[i + 3].SubItems[2].Text = "-";
                        ++i;
                        ++i;
                        ++i;
                        break;
                	default:
                		break;
                }
            }
        }

        /// <summary>
        /// 將指定列的顯示文字更新為解析後的暫存器值。
        /// 支援 16/32/64 bit 與各種資料型別，與 SwitchDisplay 格式一致。
        /// </summary>
        private void UpdateListViewForParsedRegister(int rowIndex, int typeId, ushort[] d)
        {
            // Refreshes one row from words already in display order. SetValue calls it only when
            // no SlaveStorage is attached. An out-of-range row or a null array does nothing. d
            // must hold 1, 2 or 4 words for the 16-bit, 32-bit and 64-bit codes; SetValue always
            // passes 4.
            if (!(rowIndex >= 0 && rowIndex < DataLength) || d == null)
                return;
            switch (typeId)
            {
                case 0:
                    lvData.Items[rowIndex].SubItems[2].Text = d[0].ToString("X4");
                    break;
                case 1:
                    lvData.Items[rowIndex].SubItems[2].Text = ((short)d[0]).ToString();
                    break;
                case 2:
                    lvData.Items[rowIndex].SubItems[2].Text = d[0].ToString();
                    break;
                case 3:
                    // d[0] is the high word, as in SwitchDisplay, which is why SetValue swaps the
                    // two halves before calling with codes 3 and 5.
                    lvData.Items[rowIndex].SubItems[2].Text = ((int)((d[0] << 16) | d[1])).ToString();
                    // Each partner row is marked only if it exists, so a wide type near the end of
                    // the list writes no marks past the last row.
                    if (rowIndex + 1 < DataLength)
                        lvData.Items[rowIndex + 1].SubItems[2].Text = "-";
                    break;
                case 5:
                    lvData.Items[rowIndex].SubItems[2].Text = ((uint)((d[0] << 16) | d[1])).ToString();
                    if (rowIndex + 1 < DataLength)
                        lvData.Items[rowIndex + 1].SubItems[2].Text = "-";
                    break;
                case 7:
                    float[] numFloat = new float[1];
                    // The float bytes come from d[0] and d[1] with d[0] as the low word, matching
                    // what SetValue builds for code 7 without any swap.
                    Buffer.BlockCopy(d, 0, numFloat, 0, 4);
                    lvData.Items[rowIndex].SubItems[2].Text = numFloat[0].ToString("0.0000");
                    if (rowIndex + 1 < DataLength)
                        lvData.Items[rowIndex + 1].SubItems[2].Text = "-";
                    break;
                case 9:
                    double[] numDouble = new double[1];
                    Buffer.BlockCopy(d, 0, numDouble, 0, 8);
                    lvData.Items[rowIndex].SubItems[2].Text = numDouble[0].ToString("0.0000");
                    if (rowIndex + 1 < DataLength)
                        lvData.Items[rowIndex + 1].SubItems[2].Text = "-";
                    if (rowIndex + 2 < DataLength)
                        lvData.Items[rowIndex + 2].SubItems[2].Text = "-";
                    if (rowIndex + 3 < DataLength)
                        lvData.Items[rowIndex + 3].SubItems[2].Text = "-";
                    break;
                default:
                    break;
            }
        }
        //-- function for reading datastore directly from Modbus server:
        //-- 直接から SlaveStorage を読む。暫存器も線圈がここから読まれる。
        private ushort[] GetDataStore(int type, ushort StartAddress, ushort DataLength)
        {
            // The parameters shadow the StartAddress and DataLength properties. With no store
            // attached, the result is still DataLength zeros, one per row.
            ushort[] tmp = new ushort[DataLength];
            if (dataStore != null) {
                for (ushort i = 0; i < DataLength; ++i)
                {
                    // The address wraps at 65535; for example, a start of 65530 with length 10
                    // reads 65530 to 65535 and then 0 to 3.
                    ushort addr = (ushort)(StartAddress + i);
                    if (type == cInputRegister)
                        tmp[i] = dataStore.InputRegisters[addr];
                    else
                        tmp[i] = dataStore.HoldingRegisters[addr];
                }
            }
            return tmp;
        }
        
        // 線圈讀取：透過 SlaveStorage 的 CoilDiscretes 或 CoilInputs
        private bool[] GetDataStoreBool(int type, ushort StartAddress, ushort DataLength)
        {
            // Works like GetDataStore for the bit tables; with no store attached, the result is
            // DataLength false values.
            bool[] tmp = new bool[DataLength];
            if (dataStore != null) {
                for (ushort i = 0; i < DataLength; ++i)
                {
                    ushort addr = (ushort)(StartAddress + i);
                    // cInputRegister selects CoilInputs (FC02); any other selector selects
                    // CoilDiscretes (FC01).
                    if (type == cInputRegister)
                        tmp[i] = dataStore.CoilInputs[addr];
                    else
                        tmp[i] = dataStore.CoilDiscretes[addr];
                }
            }
            return tmp;
        }
//-- from mainForm
        // SlaveStorage（實際 Modbus 資料表）由主視窗設定
        public SlaveStorage DataStore { set { dataStore = value; } }

//==========================================
// SET VALUE
//==========================================
        public void SetDescription()
        {
            // get slect Item 
            if (lvData.SelectedIndices.Count > 0)
            {
                // Pads Description with empty strings up to iDataLength, so the Insert and
                // RemoveAt pair below always has an entry at the row index. For example, 3 entries
                // with DataLength 10 gets 7 blanks added.
                if (Description.Count < iDataLength)
                {
                    for (int i = Description.Count; i < iDataLength; i++)
                        Description.Add("");
                }
                
                // With several rows selected, only the first selected row is edited.
                int iCounter = lvData.SelectedIndices[0];
                frmDescription df = new frmDescription();
                df.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                df.Location = new Point(xLocate, yLocate);
                // The dialog starts from the row's current description text in column 3.
                df.Description = lvData.Items[iCounter].SubItems[3].Text;
                // Appends " to ", this form's title and "Ch" with the row index to the dialog's
                // own title; for example, row 3 adds " Ch3".
                df.Text = (df.Text + " to " + this.Text + " Ch" + iCounter.ToString());
                df.ShowDialog();
                if (df.DialogResult == DialogResult.OK)
                {
                    // An empty result keeps the old description, so this dialog cannot clear a
                    // description to blank.
                    if (df.Description != "")
                    {
                        lvData.Items[iCounter].SubItems[3].Text = df.Description;
                        // Insert followed by RemoveAt(iCounter + 1) replaces entry iCounter. For
                        // example, [a, b, c] at row 1 with "x" becomes [a, x, b, c] and then [a,
                        // x, c].
                        Description.Insert(iCounter, df.Description);
                        Description.RemoveAt(iCounter + 1);
                    }
                }
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here after its result has been read.
                df.Dispose();
            }
        }
        
        /// <summary>
        /// 開啟寫值對話框（FC01/02 → frmWriteCoil；FC03/04 → frmRegisterValue）。
        /// 確認寫入後：直接寫回 SlaveStorage，並更新 listView 顯示。
        /// 設定 GlobalData.Data_DO/DI/AO/AI[index]。
        /// </summary>
        public void SetValue()
        {
            // get slect Item 
            if (lvData.SelectedIndices.Count > 0)
            {
                frmRegisterValue df;
                frmWriteCoil dfw;

                // The row maps to address StartAddress + iCounter in the store and in the
                // GlobalData arrays.
                int iCounter = lvData.SelectedIndices[0];

                switch (FCCode)
                {
                    case 1:
                        dfw = new frmWriteCoil();
                        dfw.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        dfw.Location = new Point(xLocate, yLocate);
                        // The current bit comes from the displayed text; anything other than "1"
                        // counts as false.
                        if (lvData.Items[iCounter].SubItems[2].Text == "1")
                            dfw.CoilValue = true;
                        else 
                            dfw.CoilValue = false;
                        
                        // The flag is read from and written back to GlobalData.Data_DO at the int
                        // address, while the store write below casts the address to ushort.
                        dfw.AutoChange = GlobalData.Data_DO[StartAddress + iCounter];
                        dfw.ShowDialog();
                        if (dfw.DialogResult == DialogResult.OK)
                        {
                            try
                            {
                                // With no store attached, only the row text and the GlobalData
                                // flag change.
                                if (dataStore != null)
                                    dataStore.CoilDiscretes[(ushort)(StartAddress + iCounter)] = dfw.CoilValue;
                                // The row is updated at once, so it does not have to wait for the
                                // next ListUpdate. If the store write throws, this line and the
                                // flag update are skipped and the error is shown.
                                lvData.Items[iCounter].SubItems[2].Text = dfw.CoilValue ? "1" : "0";
                                GlobalData.Data_DO[StartAddress + iCounter] = dfw.AutoChange;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        dfw.Dispose();
                        break;
                    // Same path as FC01, against CoilInputs and GlobalData.Data_DI.
                    case 2:
                        dfw = new frmWriteCoil();
                        dfw.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        dfw.Location = new Point(xLocate, yLocate);
                        if (lvData.Items[iCounter].SubItems[2].Text == "1")
                            dfw.CoilValue = true;
                        else 
                            dfw.CoilValue = false;
                            
                        dfw.AutoChange = GlobalData.Data_DI[StartAddress + iCounter];
                        dfw.ShowDialog();
                        if (dfw.DialogResult == DialogResult.OK)
                        {
                            try
                            {
                                if (dataStore != null)
                                    dataStore.CoilInputs[(ushort)(StartAddress + iCounter)] = dfw.CoilValue;
                                lvData.Items[iCounter].SubItems[2].Text = dfw.CoilValue ? "1" : "0";
                                GlobalData.Data_DI[StartAddress + iCounter] = dfw.AutoChange;
                            }
                            catch(Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        dfw.Dispose();
                        break;
                    case 3:
                        df = new frmRegisterValue();
                        df.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        df.Location = new Point(xLocate, yLocate);
                        df.OutputEnable = true;
                        // The dialog is seeded with the displayed text in the row's current
                        // format, which is "-" on a row covered by a wider type.
                        df.RegisterValue = lvData.Items[iCounter].SubItems[2].Text;
                        df.AutoIncrease = GlobalData.Data_AO[StartAddress + iCounter];
                        df.ShowDialog();
                        if (df.DialogResult == DialogResult.OK)
                        {
                            // Scratch buffer zeroed, so any words a type does not fill are 0 when
                            // passed to UpdateListViewForParsedRegister.
                            ushort[] values = new ushort[4] { 0, 0, 0, 0 };
                            try
                            {
                                // Input that does not parse for the row's type throws and is
                                // caught below with a message box; nothing is written in that
                                // case.
                                switch (DataTypeList[iCounter])
                                {
                                    case 0:
                                        ushort a = 0;
                                        // Hex parsing accepts digits only: "1A2B" parses, but
                                        // "0x1A2B" throws.
                                        a = ushort.Parse(df.RegisterValue, System.Globalization.NumberStyles.HexNumber);
                                        // With a store attached, the row text is not changed here;
                                        // the new value appears on the next ListUpdate.
                                        if (dataStore != null)
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = a;
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 0, new ushort[] { a, 0, 0, 0 });
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 1:
                                        // Parsed as signed 16-bit and stored as the same bits, so
                                        // "-1" becomes 0xFFFF and "40000" throws an overflow.
                                        values[0] = (ushort)short.Parse(df.RegisterValue);
                                        if (dataStore != null)
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 1, values);
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 2:
                                        // Accepts 0 to 65535 only.
                                        values[0] = ushort.Parse(df.RegisterValue);
                                        if (dataStore != null)
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 2, values);
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 3:
                                        // On a little-endian host, values[0] gets the low word.
                                        // For example, 65538 (0x00010002) gives values[0]=2 and
                                        // values[1]=1, so the store gets 1 at the address and 2 at
                                        // the next one, high word first, as SwitchDisplay reads
                                        // code 3.
                                        int[] temp = new int[] { Convert.ToInt32(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp, 0, values, 0, 4);
                                        if (dataStore != null)
                                        {
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = values[1];
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter + 1)] = values[0];
                                        }
                                        else
                                        {
                                            // Swaps the halves so that d[0] is the high word, as
                                            // UpdateListViewForParsedRegister expects for code 3.
                                            ushort t = values[0];
                                            values[0] = values[1];
                                            values[1] = t;
                                            UpdateListViewForParsedRegister(iCounter, 3, values);
                                        }
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 5:
                                        // Convert.ToUInt32 rejects negative text, so the catch
                                        // reports it.
                                        uint[] temp1 = new uint[] { Convert.ToUInt32(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp1, 0, values, 0, 4);
                                        if (dataStore != null)
                                        {
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = values[1];
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter + 1)] = values[0];
                                        }
                                        else
                                        {
                                            ushort t = values[0];
                                            values[0] = values[1];
                                            values[1] = t;
                                            UpdateListViewForParsedRegister(iCounter, 5, values);
                                        }
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 7:
                                        // The float is written low word first with no swap,
                                        // matching SwitchDisplay's BlockCopy read. For example,
                                        // 1.0 writes 0x0000 to the address and 0x3F80 to the next
                                        // one.
                                        float[] temp2 = new float[] { Convert.ToSingle(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp2, 0, values, 0, 4);
                                        if (dataStore != null)
                                        {
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter + 1)] = values[1];
                                        } else
                                            UpdateListViewForParsedRegister(iCounter, 7, values);
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 9:
                                        // The double fills all four words low word first; for
                                        // example, 1.0 writes 0, 0, 0, 0x3FF0 to four consecutive
                                        // addresses.
                                        double[] temp3 = new double[] { Convert.ToDouble(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp3, 0, values, 0, 8);
                                        if (dataStore != null)
                                        {
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter + 1)] = values[1];
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter + 2)] = values[2];
                                            dataStore.HoldingRegisters[(ushort)(StartAddress + iCounter + 3)] = values[3];
                                        }
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 9, values);
                                        // The flag is stored only when parsing and the writes
                                        // succeed, since an exception jumps to the catch first.
                                        GlobalData.Data_AO[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        df.Dispose();
                        break;
                    // Mirrors FC03 exactly, against InputRegisters and GlobalData.Data_AI.
                    case 4:
                        df = new frmRegisterValue();
                        df.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        df.Location = new Point(xLocate, yLocate);
                        df.OutputEnable = true;
                        df.RegisterValue = lvData.Items[iCounter].SubItems[2].Text;
                        df.AutoIncrease = GlobalData.Data_AI[StartAddress + iCounter];
                        df.ShowDialog();
                        if (df.DialogResult == DialogResult.OK)
                        {
                            ushort[] values = new ushort[4] { 0, 0, 0, 0 };
                            try
                            {
                                switch (DataTypeList[iCounter])
                                {
                                    case 0:
                                        ushort a = 0;
                                        a = ushort.Parse(df.RegisterValue, System.Globalization.NumberStyles.HexNumber);
                                        if (dataStore != null)
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = a;
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 0, new ushort[] { a, 0, 0, 0 });
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 1:
                                        values[0] = (ushort)short.Parse(df.RegisterValue);
                                        if (dataStore != null)
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 1, values);
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 2:
                                        values[0] = ushort.Parse(df.RegisterValue);
                                        if (dataStore != null)
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                        else
                                            UpdateListViewForParsedRegister(iCounter, 2, values);
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 3:
                                        int[] temp = new int[] { Convert.ToInt32(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp, 0, values, 0, 4);
                                        if (dataStore != null)
                                        {
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = values[1];
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter + 1)] = values[0];
                                        }
                                        else
                                        {
                                            ushort t = values[0];
                                            values[0] = values[1];
                                            values[1] = t;
                                            UpdateListViewForParsedRegister(iCounter, 3, values);
                                        }
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 5:
                                        uint[] temp1 = new uint[] { Convert.ToUInt32(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp1, 0, values, 0, 4);
                                        if (dataStore != null)
                                        {
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = values[1];
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter + 1)] = values[0];
                                        }
                                        else
                                        {
                                            ushort t = values[0];
                                            values[0] = values[1];
                                            values[1] = t;
                                            UpdateListViewForParsedRegister(iCounter, 5, values);
                                        }
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 7:
                                        float[] temp2 = new float[] { Convert.ToSingle(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp2, 0, values, 0, 4);
                                        if (dataStore != null)
                                        {
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter + 1)] = values[1];
                                        } else
                                            UpdateListViewForParsedRegister(iCounter, 7, values);
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    case 9:
                                        double[] temp3 = new double[] { Convert.ToDouble(df.RegisterValue) };
                                        System.Buffer.BlockCopy(temp3, 0, values, 0, 8);
                                        if (dataStore != null)
                                        {
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter)] = values[0];
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter + 1)] = values[1];
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter + 2)] = values[2];
                                            dataStore.InputRegisters[(ushort)(StartAddress + iCounter + 3)] = values[3];
                                        } else
                                            UpdateListViewForParsedRegister(iCounter, 9, values);
                                        GlobalData.Data_AI[StartAddress + iCounter] = df.AutoIncrease;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        df.Dispose();
                        break;
                }
            }
        }
        
        /// <summary>
        /// 將 lvData 目前清單中每一列的顯示值再寫入 SlaveStorage。
        /// 確保 SlaveStorage 與 ListView 內容為一致。不影響 Data_DO/DI/AO/AI。
        /// </summary>
        public void ApplyListValuesToDataStore()
        {
            // Does nothing without a store. Otherwise it re-parses each row's displayed text and
            // writes it back, so the store matches what the list shows.
            if (dataStore == null)
                return;
            // The start address is read once, so every row in this pass uses the same base.
            ushort sa = StartAddress;
            try
            {
                switch (FCCode)
                {
                    case 1:
                        for (int i = 0; i < DataLength; i++)
                        {
                            // Only an exact "1" or "0" after trimming is written; any other text
                            // leaves that bit in the store unchanged.
                            string t = lvData.Items[i].SubItems[2].Text?.Trim();
                            if (t == "1")
                                dataStore.CoilDiscretes[(ushort)(sa + i)] = true;
                            else if (t == "0")
                                dataStore.CoilDiscretes[(ushort)(sa + i)] = false;
                        }
                        break;
                    case 2:
                        for (int i = 0; i < DataLength; i++)
                        {
                            string t = lvData.Items[i].SubItems[2].Text?.Trim();
                            if (t == "1")
                                dataStore.CoilInputs[(ushort)(sa + i)] = true;
                            else if (t == "0")
                                dataStore.CoilInputs[(ushort)(sa + i)] = false;
                        }
                        break;
                    case 3:
                        // holding: true targets HoldingRegisters (FC03), and false targets
                        // InputRegisters (FC04).
                        ApplyRegisterTextsToDataStore(sa, holding: true);
                        break;
                    case 4:
                        ApplyRegisterTextsToDataStore(sa, holding: false);
                        break;
                }
            }
            catch
            {
                // 發生例外時略過
            }
        }
        
        /// <summary>
        /// Does the reverse of SwitchDisplay: it parses each row's text by its DataTypeList code
        /// with invariant culture and writes the words in the order SwitchDisplay reads them.
        /// Multi-word types skip their covered rows, and a row that fails to parse is skipped alone
        /// by the inner catch, so the rows after it are still written.
        /// </summary>
        private void ApplyRegisterTextsToDataStore(ushort sa, bool holding)
        {
            ushort[] values = new ushort[4] { 0, 0, 0, 0 };
            for (int i = 0; i < DataLength; i++)
            {
                string t = lvData.Items[i].SubItems[2].Text;
                // "-" marks a row covered by a wider type; its word is written by that type's
                // first row.
                if (string.IsNullOrWhiteSpace(t) || t == "-")
                    continue;
                t = t.Trim();
                ushort addr = (ushort)(sa + i);
                try
                {
                    // The type codes are the same as in SwitchDisplay. A code with no case writes
                    // nothing for its row.
                    switch (DataTypeList[i])
                    {
                        case 0:
                            ushort a = ushort.Parse(t, System.Globalization.NumberStyles.HexNumber);
                            WriteRegisterWord(addr, a, holding);
                            break;
                        case 1:
                            // Parsed as signed and stored as the same bits; for example, "-2"
                            // writes 0xFFFE.
                            values[0] = (ushort)Convert.ToInt16(t, System.Globalization.CultureInfo.InvariantCulture);
                            WriteRegisterWord(addr, values[0], holding);
                            break;
                        case 2:
                            values[0] = Convert.ToUInt16(t, System.Globalization.CultureInfo.InvariantCulture);
                            WriteRegisterWord(addr, values[0], holding);
                            break;
                        case 3:
                        {
                            int[] tmp = new int[] { Convert.ToInt32(t, System.Globalization.CultureInfo.InvariantCulture) };
                            System.Buffer.BlockCopy(tmp, 0, values, 0, 4);
                            WriteRegisterWord(addr, values[1], holding);
                            WriteRegisterWord((ushort)(addr + 1), values[0], holding);
                            // Skips the partner row. For example, row 4 holding "65538" writes 1
                            // to the address and 2 to the next one, and the next row processed is
                            // 6.
                            i++;
                            break;
                        }
                        case 5:
                        {
                            // The text is parsed as a 64-bit value, but only its first 4 bytes are
                            // copied: on a little-endian host these are the low 32 bits. For
                            // example, "4294967294" writes 0xFFFF then 0xFFFE, and a larger number
                            // keeps only its low 32 bits.
                            ulong[] tmp = new ulong[] { Convert.ToUInt64(t, System.Globalization.CultureInfo.InvariantCulture) };
                            System.Buffer.BlockCopy(tmp, 0, values, 0, 4);
                            WriteRegisterWord(addr, values[1], holding);
                            WriteRegisterWord((ushort)(addr + 1), values[0], holding);
                            i++;
                            break;
                        }
                        case 7:
                        {
                            float[] tmp = new float[] { Convert.ToSingle(t, System.Globalization.CultureInfo.InvariantCulture) };
                            System.Buffer.BlockCopy(tmp, 0, values, 0, 4);
                            // Low word first, matching SwitchDisplay's byte copy for code 7.
                            WriteRegisterWord(addr, values[0], holding);
                            WriteRegisterWord((ushort)(addr + 1), values[1], holding);
                            i++;
                            break;
                        }
                        case 9:
                        {
                            double[] tmp = new double[] { Convert.ToDouble(t, System.Globalization.CultureInfo.InvariantCulture) };
                            System.Buffer.BlockCopy(tmp, 0, values, 0, 8);
                            WriteRegisterWord(addr, values[0], holding);
                            WriteRegisterWord((ushort)(addr + 1), values[1], holding);
                            WriteRegisterWord((ushort)(addr + 2), values[2], holding);
                            WriteRegisterWord((ushort)(addr + 3), values[3], holding);
                            // Together with the loop increment, this skips the three rows covered
                            // by the double.
                            i += 3;
                            break;
                        }
                    }
                }
                catch
                {
                    // 該列格式不正確則略過
                }
            }
        }
        
        /// <summary>
        /// Routes one word to HoldingRegisters or InputRegisters; its only caller path starts after
        /// ApplyListValuesToDataStore has checked that dataStore is not null.
        /// </summary>
        private void WriteRegisterWord(ushort addr, ushort value, bool holding)
        {
            if (holding)
                dataStore.HoldingRegisters[addr] = value;
            else
                dataStore.InputRegisters[addr] = value;
        }
//==========================================
// Events
//==========================================
        private void lvData_DoubleClick(object sender, System.EventArgs e)
        {
        } 
            
        /// <summary>
        /// Records the cursor's screen position for dialog placement, then chooses by hit zone: the
        /// description and type columns open SetDescription, and anywhere else on a row opens
        /// SetValue. The zone is measured back from the row rectangle's width. With widths 100,
        /// 100, 100, 200 and 150 the row is 650 wide, so the zone starts at x=300.
        /// </summary>
        private void lvData_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            xLocate = Cursor.Position.X;
            yLocate = Cursor.Position.Y;
            ListViewItem item = lvData.GetItemAt(e.X, e.Y);
            if (item == null)
                return;
            Rectangle bounds = lvData.GetItemRect(item.Index);
            bounds.X = bounds.Width - lvData.Columns[3].Width - lvData.Columns[4].Width;
            bounds.Width = lvData.Columns[3].Width + lvData.Columns[4].Width;
            if (bounds.Contains(e.X, e.Y))
                SetDescription();
            else
                SetValue();
        }

        /// <summary>
        /// A right-click makes the clicked row the only selection, so the context menu handlers,
        /// which read SelectedIndices, act on that row.
        /// </summary>
        private void lvData_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ListViewItem item = lvData.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    selectedItem = item;
                    lvData.SelectedItems.Clear();
                    item.Selected = true;
                }
            }
        }
        
        void SetValueToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            SetValue();
        }
        void DescriptionToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            SetDescription();
        }
        
        /// <summary>
        /// Changing a type updates only DataTypeList and the type column; the value text is
        /// reformatted on the next ListUpdate. Because DataTypeList is indexed by row, the choice
        /// stays with the row position, not with the address.
        /// </summary>
        void HexToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            // Nothing is selected after a right-click on empty space.
            if (lvData.SelectedIndices.Count == 0)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 0;
            lvData.Items[iCounter].SubItems[4].Text = "Hex";
        }

        /// <summary>
        /// Code 1: the word is shown as signed, so 0xFFFF displays -1.
        /// </summary>
        void BitIntToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            if (lvData.SelectedIndices.Count == 0)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 1;
            lvData.Items[iCounter].SubItems[4].Text = "16 Bit Int";
        }

        /// <summary>
        /// Code 2: the raw word is shown as 0 to 65535.
        /// </summary>
        void BitUnsignedIntToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            if (lvData.SelectedIndices.Count == 0)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 2;
            lvData.Items[iCounter].SubItems[4].Text = "16 Bit Uint";
        }

        /// <summary>
        /// Code 3 joins the selected row, which holds the high word, with the next row, which holds
        /// the low word, as in SwitchDisplay.
        /// </summary>
        void BitIntToolStripMenuItemClick2(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            if (lvData.SelectedIndices.Count == 0 || lvData.SelectedIndices[0] + 1 >= lvData.Items.Count)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 3;
            lvData.Items[iCounter].SubItems[4].Text = "32 Bit Int";
            // The next row is marked as the second half of the 32-bit value. The last row is
            // refused above.
            lvData.Items[iCounter+1].SubItems[4].Text = "-";
        }

        /// <summary>
        /// Code 5 uses the same two-row, high-word-first layout as code 3, read as unsigned.
        /// </summary>
        void BitUnsighedIntToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            if (lvData.SelectedIndices.Count == 0 || lvData.SelectedIndices[0] + 1 >= lvData.Items.Count)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 5;
            lvData.Items[iCounter].SubItems[4].Text = "32 Bit Uint";
            lvData.Items[iCounter + 1].SubItems[4].Text = "-";
        }

        /// <summary>
        /// Code 7 puts the float's low word in the selected row and its high word in the next row.
        /// The last row is refused so that a partner row exists.
        /// </summary>
        void FloatToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            if (lvData.SelectedIndices.Count == 0 || lvData.SelectedIndices[0] + 1 >= lvData.Items.Count)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 7;
            lvData.Items[iCounter].SubItems[4].Text = "32 Bit Float";
            lvData.Items[iCounter+1].SubItems[4].Text = "-";
        }

        /// <summary>
        /// The +3 check ensures that rows i+1 to i+3 exist; with 10 rows, index 6 is the last row
        /// that can hold a double.
        /// </summary>
        void BitDoubleToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            int iCounter = 0;
            if (lvData.SelectedIndices.Count == 0 || lvData.SelectedIndices[0] + 3 >= lvData.Items.Count)
                return;
            iCounter = lvData.SelectedIndices[0];
            DataTypeList[iCounter] = 9;
            lvData.Items[iCounter].SubItems[4].Text = "64 Bit Double";
            // A double covers the next three rows, refused above when they don't exist.
            lvData.Items[iCounter+1].SubItems[4].Text = "-";
            lvData.Items[iCounter+2].SubItems[4].Text = "-";
            lvData.Items[iCounter+3].SubItems[4].Text = "-";
        }

        void lvData_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

    	/// <summary>
    	/// 釋放自動產生的 Dispose(bool disposing) 方法。
    	/// </summary>
    	protected override void Dispose(bool disposing)
    	{
    		// components owns the context menu strip created in InitializeComponent, so disposing
    		// it here releases the menu along with the form.
    		if (disposing && (components != null)) {
    			components.Dispose();
    		}
    		base.Dispose(disposing);
    	}

    	//---------Windows Form 設計工具支援的成員變數宣告與初始化--
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "0",
            "30001",
            "256",
            "some data"}, -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmList));
            this.txtSetting = new System.Windows.Forms.TextBox();
            this.txtErrorMsg = new System.Windows.Forms.TextBox();
            this.lvData = new System.Windows.Forms.ListView();
            this.chStartAddress = new System.Windows.Forms.ColumnHeader();
            this.chDefinition = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.chDescription = new System.Windows.Forms.ColumnHeader();
            this.chDataType = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.setValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.descriptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.hexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bitIntToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bitUnsignedIntToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bitIntToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.bitUnsighedIntToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.floatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bitDoubleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSetting
            // 
            this.txtSetting.BackColor = System.Drawing.Color.White;
            this.txtSetting.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSetting.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtSetting.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSetting.Location = new System.Drawing.Point(0, 0);
            this.txtSetting.Margin = new System.Windows.Forms.Padding(4);
            this.txtSetting.Name = "txtSetting";
            this.txtSetting.ReadOnly = true;
            this.txtSetting.Size = new System.Drawing.Size(697, 19);
            this.txtSetting.TabIndex = 0;
            // 
            // txtErrorMsg
            // 
            this.txtErrorMsg.BackColor = System.Drawing.Color.White;
            this.txtErrorMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtErrorMsg.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtErrorMsg.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtErrorMsg.Location = new System.Drawing.Point(0, 19);
            this.txtErrorMsg.Margin = new System.Windows.Forms.Padding(4);
            this.txtErrorMsg.Name = "txtErrorMsg";
            this.txtErrorMsg.ReadOnly = true;
            this.txtErrorMsg.Size = new System.Drawing.Size(697, 19);
            this.txtErrorMsg.TabIndex = 1;
            this.txtErrorMsg.Visible = false;
            // 
            // lvData
            // 
            this.lvData.BackColor = System.Drawing.Color.White;
            this.lvData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chStartAddress,
            this.chDefinition,
            this.chValue,
            this.chDescription,
            this.chDataType});
            this.lvData.ContextMenuStrip = this.contextMenuStrip1;
            this.lvData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvData.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvData.FullRowSelect = true;
            this.lvData.HideSelection = false;
            this.lvData.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem2});
            this.lvData.Location = new System.Drawing.Point(0, 38);
            this.lvData.Margin = new System.Windows.Forms.Padding(4);
            this.lvData.Name = "lvData";
            this.lvData.Size = new System.Drawing.Size(697, 358);
            this.lvData.TabIndex = 2;
            this.lvData.UseCompatibleStateImageBehavior = false;
            this.lvData.View = System.Windows.Forms.View.Details;
            this.lvData.SelectedIndexChanged += new System.EventHandler(this.lvData_SelectedIndexChanged);
            this.lvData.DoubleClick += new System.EventHandler(this.lvData_DoubleClick);
            this.lvData.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvData_MouseClick);
            this.lvData.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvData_MouseDoubleClick);
            // 
            // chStartAddress
            // 
            this.chStartAddress.Text = "DO (0xxxx) Base 0";
            this.chStartAddress.Width = 160;
            // 
            // chDefinition
            // 
            this.chDefinition.Text = "Base 1";
            this.chDefinition.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chDefinition.Width = 80;
            // 
            // chValue
            // 
            this.chValue.Text = "Value";
            this.chValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chValue.Width = 100;
            // 
            // chDescription
            // 
            this.chDescription.Text = "Description";
            this.chDescription.Width = 200;
            // 
            // chDataType
            // 
            this.chDataType.Text = "Data Type";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setValueToolStripMenuItem,
            this.descriptionToolStripMenuItem,
            this.toolStripSeparator1,
            this.hexToolStripMenuItem,
            this.bitIntToolStripMenuItem,
            this.bitUnsignedIntToolStripMenuItem,
            this.bitIntToolStripMenuItem1,
            this.bitUnsighedIntToolStripMenuItem,
            this.floatToolStripMenuItem,
            this.bitDoubleToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(174, 208);
            // 
            // setValueToolStripMenuItem
            // 
            this.setValueToolStripMenuItem.Name = "setValueToolStripMenuItem";
            this.setValueToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.setValueToolStripMenuItem.Text = "Set Value";
            this.setValueToolStripMenuItem.Click += new System.EventHandler(this.SetValueToolStripMenuItemClick);
            // 
            // descriptionToolStripMenuItem
            // 
            this.descriptionToolStripMenuItem.Name = "descriptionToolStripMenuItem";
            this.descriptionToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.descriptionToolStripMenuItem.Text = "Description";
            this.descriptionToolStripMenuItem.Click += new System.EventHandler(this.DescriptionToolStripMenuItemClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(170, 6);
            // 
            // hexToolStripMenuItem
            // 
            this.hexToolStripMenuItem.Name = "hexToolStripMenuItem";
            this.hexToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.hexToolStripMenuItem.Text = "Hex";
            this.hexToolStripMenuItem.Click += new System.EventHandler(this.HexToolStripMenuItemClick);
            // 
            // bitIntToolStripMenuItem
            // 
            this.bitIntToolStripMenuItem.Name = "bitIntToolStripMenuItem";
            this.bitIntToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.bitIntToolStripMenuItem.Text = "16 Bit Int";
            this.bitIntToolStripMenuItem.Click += new System.EventHandler(this.BitIntToolStripMenuItemClick);
            // 
            // bitUnsignedIntToolStripMenuItem
            // 
            this.bitUnsignedIntToolStripMenuItem.Name = "bitUnsignedIntToolStripMenuItem";
            this.bitUnsignedIntToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.bitUnsignedIntToolStripMenuItem.Text = "16 Bit Unsigned Int";
            this.bitUnsignedIntToolStripMenuItem.Click += new System.EventHandler(this.BitUnsignedIntToolStripMenuItemClick);
            // 
            // bitIntToolStripMenuItem1
            // 
            this.bitIntToolStripMenuItem1.Name = "bitIntToolStripMenuItem1";
            this.bitIntToolStripMenuItem1.Size = new System.Drawing.Size(173, 22);
            this.bitIntToolStripMenuItem1.Text = "32 Bit Int";
            this.bitIntToolStripMenuItem1.Click += new System.EventHandler(this.BitIntToolStripMenuItemClick2);
            // 
            // bitUnsighedIntToolStripMenuItem
            // 
            this.bitUnsighedIntToolStripMenuItem.Name = "bitUnsighedIntToolStripMenuItem";
            this.bitUnsighedIntToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.bitUnsighedIntToolStripMenuItem.Text = "32 Bit Unsighed Int";
            this.bitUnsighedIntToolStripMenuItem.Click += new System.EventHandler(this.BitUnsighedIntToolStripMenuItemClick);
            // 
            // floatToolStripMenuItem
            // 
            this.floatToolStripMenuItem.Name = "floatToolStripMenuItem";
            this.floatToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.floatToolStripMenuItem.Text = "32 Bit Float";
            this.floatToolStripMenuItem.Click += new System.EventHandler(this.FloatToolStripMenuItemClick);
            // 
            // bitDoubleToolStripMenuItem
            // 
            this.bitDoubleToolStripMenuItem.Name = "bitDoubleToolStripMenuItem";
            this.bitDoubleToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.bitDoubleToolStripMenuItem.Text = "64 Bit Double";
            this.bitDoubleToolStripMenuItem.Click += new System.EventHandler(this.BitDoubleToolStripMenuItemClick);
            // 
            // frmList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(697, 396);
            this.Controls.Add(this.lvData);
            this.Controls.Add(this.txtErrorMsg);
            this.Controls.Add(this.txtSetting);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmList";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.frmList_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
