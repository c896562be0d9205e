namespace SwitchBMP
{
    partial class SwitchBMP
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwitchBMP));
            this.btnSwitch = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboCompress = new System.Windows.Forms.ComboBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.textSaveDir = new System.Windows.Forms.TextBox();
            this.textToolsFile = new System.Windows.Forms.TextBox();
            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCheck = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuUpdateRLE = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuExchangeFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuLocal = new System.Windows.Forms.ToolStripMenuItem();
            this.配置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.配置RLEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuBinToMem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusBar.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSwitch
            // 
            this.btnSwitch.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSwitch.Location = new System.Drawing.Point(779, 86);
            this.btnSwitch.Name = "btnSwitch";
            this.btnSwitch.Size = new System.Drawing.Size(75, 23);
            this.btnSwitch.TabIndex = 0;
            this.btnSwitch.Text = "转换";
            this.btnSwitch.UseVisualStyleBackColor = true;
            this.btnSwitch.Click += new System.EventHandler(this.btnSwitch_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "输出文件目录";
            this.label1.DragDrop += new System.Windows.Forms.DragEventHandler(this.label1_DragDrop);
            this.label1.DragEnter += new System.Windows.Forms.DragEventHandler(this.label1_DragEnter);
            // 
            // comboCompress
            // 
            this.comboCompress.FormattingEnabled = true;
            this.comboCompress.Items.AddRange(new object[] {
            "无",
            "cRLA",
            "RLA",
            "RLAD",
            "RLE"});
            this.comboCompress.Location = new System.Drawing.Point(870, 29);
            this.comboCompress.Name = "comboCompress";
            this.comboCompress.Size = new System.Drawing.Size(64, 20);
            this.comboCompress.TabIndex = 2;
            // 
            // btnClear
            // 
            this.btnClear.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnClear.Location = new System.Drawing.Point(779, 55);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "清除目录";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // textSaveDir
            // 
            this.textSaveDir.AllowDrop = true;
            this.textSaveDir.Location = new System.Drawing.Point(95, 90);
            this.textSaveDir.Name = "textSaveDir";
            this.textSaveDir.Size = new System.Drawing.Size(654, 21);
            this.textSaveDir.TabIndex = 4;
            this.textSaveDir.DragDrop += new System.Windows.Forms.DragEventHandler(this.textSaveDir_DragDrop);
            this.textSaveDir.DragEnter += new System.Windows.Forms.DragEventHandler(this.textSaveDir_DragEnter);
            this.textSaveDir.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textSaveDir_KeyDown);
            // 
            // textToolsFile
            // 
            this.textToolsFile.AllowDrop = true;
            this.textToolsFile.Location = new System.Drawing.Point(95, 59);
            this.textToolsFile.Name = "textToolsFile";
            this.textToolsFile.Size = new System.Drawing.Size(654, 21);
            this.textToolsFile.TabIndex = 6;
            this.textToolsFile.DragDrop += new System.Windows.Forms.DragEventHandler(this.textToolsFile_DragDrop);
            this.textToolsFile.DragEnter += new System.Windows.Forms.DragEventHandler(this.textToolsFile_DragEnter);
            this.textToolsFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textToolsFile_KeyDown);
            // 
            // ProgressBar
            // 
            this.ProgressBar.Location = new System.Drawing.Point(17, 26);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new System.Drawing.Size(732, 23);
            this.ProgressBar.TabIndex = 7;
            this.ProgressBar.Tag = "";
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel});
            this.statusBar.Location = new System.Drawing.Point(0, 480);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(979, 22);
            this.statusBar.TabIndex = 8;
            this.statusBar.Text = "statusStrip1";
            // 
            // StatusLabel
            // 
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(416, 17);
            this.StatusLabel.Text = "执行程序目录和源文件目录最好选择英文路径，中文路径有的系统会出现问题";
            this.StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "转换工具位置";
            // 
            // btnCheck
            // 
            this.btnCheck.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnCheck.Location = new System.Drawing.Point(779, 26);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(75, 23);
            this.btnCheck.TabIndex = 11;
            this.btnCheck.Text = "检查";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuUpdateRLE,
            this.MenuExchangeFile,
            this.MenuLocal,
            this.配置ToolStripMenuItem,
            this.MenuBinToMem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(979, 25);
            this.menuStrip1.TabIndex = 14;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // MenuUpdateRLE
            // 
            this.MenuUpdateRLE.Name = "MenuUpdateRLE";
            this.MenuUpdateRLE.Size = new System.Drawing.Size(89, 21);
            this.MenuUpdateRLE.Text = "更新RLE信息";
            this.MenuUpdateRLE.Click += new System.EventHandler(this.MenuUpdateRLE_Click);
            // 
            // MenuExchangeFile
            // 
            this.MenuExchangeFile.Name = "MenuExchangeFile";
            this.MenuExchangeFile.Size = new System.Drawing.Size(104, 21);
            this.MenuExchangeFile.Text = "单色屏内存文件";
            this.MenuExchangeFile.Click += new System.EventHandler(this.MenuExchangeFile_Click);
            // 
            // MenuLocal
            // 
            this.MenuLocal.Name = "MenuLocal";
            this.MenuLocal.Size = new System.Drawing.Size(104, 21);
            this.MenuLocal.Text = "单色屏坐标信息";
            this.MenuLocal.Click += new System.EventHandler(this.MenuLocal_Click);
            // 
            // 配置ToolStripMenuItem
            // 
            this.配置ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.配置RLEToolStripMenuItem});
            this.配置ToolStripMenuItem.Name = "配置ToolStripMenuItem";
            this.配置ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.配置ToolStripMenuItem.Text = "配置";
            this.配置ToolStripMenuItem.Visible = false;
            // 
            // 配置RLEToolStripMenuItem
            // 
            this.配置RLEToolStripMenuItem.Name = "配置RLEToolStripMenuItem";
            this.配置RLEToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.配置RLEToolStripMenuItem.Text = "配置RLE路径";
            // 
            // MenuBinToMem
            // 
            this.MenuBinToMem.Name = "MenuBinToMem";
            this.MenuBinToMem.Size = new System.Drawing.Size(92, 21);
            this.MenuBinToMem.Text = "一汽图片转换";
            this.MenuBinToMem.Click += new System.EventHandler(this.MenuBinToMem_Click);
            // 
            // SwitchBMP
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(979, 502);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.ProgressBar);
            this.Controls.Add(this.textToolsFile);
            this.Controls.Add(this.textSaveDir);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.comboCompress);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSwitch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "SwitchBMP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "R5平台图片转换合并工具（将转换的目录拖到窗口中）";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SwitchBMP_FormClosing);
            this.Load += new System.EventHandler(this.SwitchBMP_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.SwitchBMP_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.SwitchBMP_DragEnter);
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSwitch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboCompress;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TextBox textSaveDir;
        private System.Windows.Forms.TextBox textToolsFile;
        private System.Windows.Forms.ProgressBar ProgressBar;
        private System.Windows.Forms.StatusStrip statusBar;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCheck;

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuUpdateRLE;
        private System.Windows.Forms.ToolStripMenuItem MenuExchangeFile;
        private System.Windows.Forms.ToolStripMenuItem MenuLocal;
        private System.Windows.Forms.ToolStripMenuItem 配置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 配置RLEToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuBinToMem;
    }
}
