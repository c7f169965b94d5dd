/*
 * On load, the main window finds the sensors and gives each one a settings tab, one or two plots
 * in the right-hand panel and Devices menu entries. It then adds the History tab and its hidden
 * plot last. A 50 ms timer hands pending reports to each sensor tab in turn. Tab changes call
 * LeaveTab on the old page and EnterTab on the new one, tracked through _currentTab, and every
 * layout change reshares the panel's height among the visible plots. Closing stops the timer,
 * closes each sensor tab and then disconnects the device library.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DirecTemp.Controls;
using DirecTemp.Model;

namespace DirecTemp
{
    /// <summary>
    /// The main window: a tab per sensor the device library lists and a History tab on the left,
    /// the plots on the right, and a Devices menu with each sensor's Read and Start Logging items.
    /// </summary>
    public class DirecTempApp : System.Windows.Forms.Form
    {
        /// <summary>
        /// Vendor id of the sensors, and their product ids: temperature and humidity, and humidity
        /// only.
        /// </summary>
        public const uint VendorId = 0x04D8;
        public const uint HumidityTempProductId = 0x0001;
        public const uint HumidityProductId = 0x0002;

        private System.Windows.Forms.MenuStrip menuStrip;
        public System.Windows.Forms.ToolStripMenuItem devicesToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage historyTabPage;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelPlot;
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread between other events; Load
        /// starts it and FormClosing stops it.
        /// </summary>
        private System.Windows.Forms.Timer readTimer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One connection used for discovery, reading and closing; the item handles it returns are
        /// stored in each sensor's settings control.
        /// </summary>
        private readonly hidInterface _hid = new hidInterface();
        /// <summary>
        /// The tab last entered; it is null until Load or the first selection change, so the first
        /// change only enters a tab.
        /// </summary>
        private TabPage _currentTab;

        public DirecTempApp()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            InitializeSkin();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.devicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.historyTabPage = new System.Windows.Forms.TabPage();
            this._flowLayoutPanelPlot = new System.Windows.Forms.FlowLayoutPanel();
            this.readTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.devicesToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(944, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // devicesToolStripMenuItem
            // 
            this.devicesToolStripMenuItem.Name = "devicesToolStripMenuItem";
            this.devicesToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.devicesToolStripMenuItem.Text = "&Devices";
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControl.Location = new System.Drawing.Point(0, 24);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(274, 601);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // historyTabPage
            // 
            this.historyTabPage.Location = new System.Drawing.Point(4, 22);
            this.historyTabPage.Name = "historyTabPage";
            this.historyTabPage.Size = new System.Drawing.Size(266, 575);
            this.historyTabPage.TabIndex = 0;
            this.historyTabPage.Text = "History";
            // 
            // _flowLayoutPanelPlot
            // 
            this._flowLayoutPanelPlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelPlot.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this._flowLayoutPanelPlot.Location = new System.Drawing.Point(274, 24);
            this._flowLayoutPanelPlot.Name = "_flowLayoutPanelPlot";
            this._flowLayoutPanelPlot.Size = new System.Drawing.Size(670, 601);
            this._flowLayoutPanelPlot.TabIndex = 2;
            this._flowLayoutPanelPlot.WrapContents = false;
            this._flowLayoutPanelPlot.Resize += new System.EventHandler(this._flowLayoutPanelPlot_Resize);
            // 
            // readTimer
            // 
            this.readTimer.Interval = 50;
            this.readTimer.Tick += new System.EventHandler(this.readTimer_Tick);
            // 
            // DirecTempApp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 625);
            this.Controls.Add(this._flowLayoutPanelPlot);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "DirecTempApp";
            this.Text = "DirecTemp";
            this.Load += new System.EventHandler(this.DirecTempApp_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DirecTempApp_FormClosing);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Implementation

        /// <summary>
        /// Runs after InitializeComponent so a skin title or icon overrides the designer's; an
        /// empty title or a missing icon keeps the defaults.
        /// </summary>
        private void InitializeSkin()
        {
            Skin skin = new Skin();
            if (!String.IsNullOrEmpty(skin.Title))
                this.Text = skin.Title;
            if (skin.Icon != null)
                this.Icon = skin.Icon;
        }

        /// <summary>
        /// Connects the device library and builds a tab, plots and Devices menu entries for each
        /// sensor it lists, then the History tab's plot.
        /// </summary>
        private void FindDevices()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            _hid.mcConnect(this.Handle);
            int devCount = 0;
            // Only items with the sensors' vendor id and one of the two product ids get a tab; any
            // others are skipped before devCount is raised, so devCount counts supported sensors
            // only.
            for (uint i = 0; i < _hid.mcGetItemCount(); i++)
            {
                IntPtr handle = (IntPtr)_hid.mcGetItem(i);
                if (_hid.mcGetVendorId(handle) != VendorId)
                    continue;
                uint productId = _hid.mcGetProductId(handle);
                string serial = _hid.mcGetSerialNumber(handle).ToString();
                string alias = reg.GetDeviceAlias(serial);
                // A missing or empty alias falls back to the serial number, so every tab and menu
                // entry has a label.
                if (String.IsNullOrEmpty(alias))
                    alias = serial;

                if (productId == HumidityTempProductId)
                {
                    TemperaturePlot tempPlot = new TemperaturePlot();
                    HumidityPlot humidityPlot = new HumidityPlot(serial);
                    HumidityTempSettings settings = new HumidityTempSettings(handle, serial, alias, true, tempPlot, humidityPlot);
                    // The temperature plot is passed first, so it sits above the humidity plot in
                    // the top-down panel.
                    AddDeviceTab(settings, alias, tempPlot, humidityPlot);
                    settings.BuildContextMenu();
                    // Two menu entries, the second marked (H), both run the same Poll and Log of
                    // this one settings control, and both carry the serial number as their Name.
                    AddDeviceMenu(serial, alias, settings.Poll, settings.Log);
                    AddDeviceMenu(serial, alias + " (H)", settings.Poll, settings.Log);
                    settings.SendDeviceCommand((byte)'V');
                    // With Auto Log on, logging starts at discovery without a menu click.
                    if (settings.AutoLog)
                        settings.Log();
                }
                else if (productId == HumidityProductId)
                {
                    HumidityPlot humidityPlot = new HumidityPlot(serial);
                    HumidityDeviceSettings settings = new HumidityDeviceSettings(handle, serial, alias, true, humidityPlot);
                    AddDeviceTab(settings, alias, humidityPlot);
                    settings.BuildContextMenu();
                    AddDeviceMenu(serial, alias + "(H)", settings.Poll, settings.Log);
                    settings.SendDeviceCommand((byte)'V');
                    if (settings.HumidityAutoLog)
                        settings.Log();
                }
                else
                {
                    continue;
                }
                devCount++;
            }

            // The History plot starts hidden, so ResizePlot gives it no share until it is made
            // visible.
            TemperaturePlot historyPlot = new TemperaturePlot();
            historyPlot.Visible = false;
            _flowLayoutPanelPlot.Controls.Add(historyPlot);
            AddToPage(historyTabPage, new HistorySettings("History", historyPlot));
            // The designer builds historyTabPage but it is only added here, after the sensor tabs,
            // so History is always the last tab and the tab list is never empty.
            tabControl.TabPages.Add(historyTabPage);

            // devCount can be 0 here when no supported sensor was found; every plot and tab gets
            // the same count.
            foreach (Control plot in _flowLayoutPanelPlot.Controls)
            {
                if (plot is TemperaturePlot)
                    ((TemperaturePlot)plot).UpdateMaxSize(devCount);
                else if (plot is HumidityPlot)
                    ((HumidityPlot)plot).UpdateMaxSize(devCount);
            }
            foreach (TabPage page in tabControl.TabPages)
            {
                Control settings = DeviceControl(page);
                if (settings is HumidityTempSettings)
                    ((HumidityTempSettings)settings).UpdateMaxListSize(devCount);
            }
        }

        private void AddDeviceTab(Control settings, string alias, params Control[] plots)
        {
            TabPage page = new TabPage(alias);
            AddToPage(page, settings);
            tabControl.TabPages.Add(page);
            _flowLayoutPanelPlot.Controls.AddRange(plots);
        }

        /// <summary>
        /// The tab's control sits in a panel inside the page, so its Parent.Parent is the page.
        /// </summary>
        private static void AddToPage(TabPage page, Control settings)
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;
            panel.Controls.Add(settings);
            page.Controls.Add(panel);
        }

        private static Control DeviceControl(TabPage page)
        {
            // Goes from the page to the panel AddToPage made and then to the settings control; a
            // page without that nesting yields null, which fails every type test, so the callers
            // then do nothing.
            return page.Controls.Count > 0 && page.Controls[0].Controls.Count > 0 ? page.Controls[0].Controls[0] : null;
        }

        /// <summary>
        /// A Devices menu entry named by the serial number, with the sensor's Read and Start
        /// Logging items.
        /// </summary>
        private void AddDeviceMenu(string serial, string text, Func<bool> poll, Func<bool> log)
        {
            ToolStripMenuItem device = new ToolStripMenuItem(text);
            device.Name = serial;
            ToolStripMenuItem pollMenu = new ToolStripMenuItem("Read", null, delegate { poll(); });
            pollMenu.Name = "PollMenu";
            ToolStripMenuItem logMenu = new ToolStripMenuItem("Start Logging", null, delegate { log(); });
            logMenu.Name = "LogMenu";
            device.DropDownItems.AddRange(new ToolStripItem[] { pollMenu, logMenu });
            devicesToolStripMenuItem.DropDownItems.Add(device);
        }

        /// <summary>
        /// Sizes the visible plots to share the plot panel.
        /// </summary>
        public void ResizePlot()
        {
            int visible = 0;
            foreach (Control plot in _flowLayoutPanelPlot.Controls)
                if (plot.Visible)
                    visible++;
            // With no visible plot the method returns early, which also avoids dividing by zero.
            if (visible == 0)
                return;
            Size size = _flowLayoutPanelPlot.ClientSize;
            foreach (Control plot in _flowLayoutPanelPlot.Controls)
                plot.Size = new Size(size.Width - 6, size.Height / visible - 6);
        }

        private static void EnterTab(TabPage page)
        {
            Control settings = DeviceControl(page);
            if (settings is HumidityTempSettings)
                ((HumidityTempSettings)settings).EnterTab();
            else if (settings is HumidityDeviceSettings)
                ((HumidityDeviceSettings)settings).EnterTab();
            else if (settings is HistorySettings)
            {
                ((HistorySettings)settings).OnShowHide();
                ((HistorySettings)settings).EnterTab();
            }
        }

        /// <summary>
        /// Pages whose control is none of the three types are left as they are.
        /// </summary>
        private static void LeaveTab(TabPage page)
        {
            Control settings = DeviceControl(page);
            if (settings is HumidityTempSettings)
                ((HumidityTempSettings)settings).LeaveTab();
            else if (settings is HumidityDeviceSettings)
                ((HumidityDeviceSettings)settings).LeaveTab();
            else if (settings is HistorySettings)
                ((HistorySettings)settings).LeaveTab();
        }

        #endregion

        #region Event handlers

        private void DirecTempApp_Load(object sender, EventArgs e)
        {
            FindDevices();
            // Every tab has LeaveTab called before only the selected one is entered; the History
            // tab ensures SelectedTab is not null here.
            foreach (TabPage page in tabControl.TabPages)
                LeaveTab(page);
            _currentTab = tabControl.SelectedTab;
            EnterTab(_currentTab);
            // Resizes after entering, so the share counts whichever plots are visible for the
            // selected tab.
            ResizePlot();
            // The timer starts last, so no tick reads before every tab exists.
            readTimer.Start();
        }

        /// <summary>
        /// Hands each sensor's pending report to its tab.
        /// </summary>
        private void readTimer_Tick(object sender, EventArgs e)
        {
            foreach (TabPage page in tabControl.TabPages)
            {
                Control settings = DeviceControl(page);
                if (settings is HumidityTempSettings)
                    ((HumidityTempSettings)settings).ReadDevice(((HumidityTempSettings)settings).SerialNumber);
                else if (settings is HumidityDeviceSettings)
                    ((HumidityDeviceSettings)settings).ReadDevice(((HumidityDeviceSettings)settings).SerialNumber);
            }
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_currentTab != null)
                LeaveTab(_currentTab);
            _currentTab = tabControl.SelectedTab;
            EnterTab(_currentTab);
            ResizePlot();
        }

        private void _flowLayoutPanelPlot_Resize(object sender, EventArgs e)
        {
            ResizePlot();
        }

        private void DirecTempApp_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer stops first, so no tick calls ReadDevice on a tab that has already been
            // closed.
            readTimer.Stop();
            foreach (TabPage page in tabControl.TabPages)
            {
                Control settings = DeviceControl(page);
                if (settings is HumidityTempSettings)
                    ((HumidityTempSettings)settings).Close();
                else if (settings is HumidityDeviceSettings)
                    ((HumidityDeviceSettings)settings).Close();
            }
            // Disconnects only after every sensor tab has closed its device.
            _hid.mcDisconnect();
        }

        #endregion
    }
}
