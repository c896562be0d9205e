/*
 * Turns folders of PNG images into generated C headers and binary image data by running external
 * command-line tools, and rewrites image tables in C source files. Folders dropped on the form
 * become rows of controls, each with its own format and compression choice. btnSwitch_Click copies
 * those choices into ListModel and ListComp and then sets StartSwitch, which the polling thread in
 * Start watches. Start runs the tool named in textToolsFile once per PNG file, then HtoBin.exe and
 * data_cnv_off.exe, then MergeFile and CommonClass.CreateFile to write the merged files into the
 * save directory. The menu handlers work on the single listed folder, and paths are read from and
 * saved to XMLClass keys.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using DAL;

namespace SwitchBMP
{
    public partial class SwitchBMP : Form
    {
        /// <summary>
        /// Number of dropped-folder rows created so far. Each row's control names end with this
        /// value, and btnClear_Click removes names 0 to DirIndex-1 before setting it back to 0.
        /// </summary>
        int DirIndex = 0;
        /// <summary>
        /// Layout of the dynamic rows: the label sits at DirX, and DirY grows by 30 per row, so
        /// rows land at y = 140, 170, 200 and so on.
        /// </summary>
        int DirX = 30;
        int DirY = 140;
        /// <summary>
        /// Horizontal offsets from DirX: the format combo goes at 30 + 600 = 630 and the
        /// compression combo at 30 + 150 + 600 = 780, to the right of the 500-wide path box at 110.
        /// </summary>
        int ShiftX = 600;
        int ShiftX1 = 150;
        /// <summary>
        /// Folder paths in the order they were dropped. Entry i belongs to the controls whose names
        /// end in i, because a path is added to the list and DirIndex is increased for the same
        /// row, and btnClear_Click resets both together.
        /// </summary>
        List<string> ListDir = new List<string>();
        /// <summary>
        /// Scratch flag for the duplicate-path check in SwitchBMP_DragDrop.
        /// </summary>
        bool isExist = false;
        /// <summary>
        /// Handshake between the UI thread and the worker thread: btnSwitch_Click sets it once the
        /// settings are copied, Start runs one whole conversion while it is true, and Start's
        /// finally block clears it.
        /// </summary>
        bool StartSwitch = false;
        /// <summary>
        /// Comma-separated list of output formats read from the "ParamFo" setting. Every new row's
        /// format combo is filled from it.
        /// </summary>
        string ParamFo = "";
        /// <summary>
        /// Per-folder format and compression text, copied from the row combos when conversion
        /// starts so that the worker thread reads fixed lists instead of the live controls.
        /// </summary>
        List<string> ListModel = new List<string>();
        List<string> ListComp = new List<string>();
        string CompressModel = "";
        /// <summary>
        /// Subfolder of the save path, with a leading backslash, that receives the per-image .h
        /// files. It is built from the "HeadFile" setting.
        /// </summary>
        string HeadFile = "";
        /// <summary>
        /// Polling thread running Start. It is created in SwitchBMP_Load and aborted when the form
        /// closes.
        /// </summary>
        Thread th;

        StringBuilder sb = new StringBuilder();//合并InclFile
        StringBuilder sbAddressList = new StringBuilder();//生成的地址
        /// <summary>
        /// Lines of the form "#define NAME n" numbered in address-file order. MergeFile fills it,
        /// writes it to image_Index.h and then clears it, because Start does not recreate it the
        /// way it recreates sb and sbAddressList.
        /// </summary>
        StringBuilder sbIndexList = new StringBuilder();
        /// <summary>
        /// Progress units for one run: one per PNG plus one per folder, multiplied by 3 to set the
        /// progress bar maximum.
        /// </summary>
        int MaxItem = 0;


        public SwitchBMP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds one row per dropped folder that is not already listed: a label, a path box, a
        /// format combo and a compression combo. The names carry DirIndex so that btnSwitch_Click
        /// and btnClear_Click can find the controls again.
        /// </summary>
        private void SwitchBMP_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Files are ignored and only directories become rows; a path is skipped when it is
                // already in ListDir.
                for (int i = 0; i < paths.Length; i++)
                {
                    if (Directory.Exists(paths[i]))//只添加目录 
                    {
                        isExist = false;
                        // Paths are compared as exact strings, so the same folder written with
                        // different letter case or a trailing backslash counts as a new row.
                        for (int j = 0; j < ListDir.Count; j++)
                        {
                            if (ListDir[j] == paths[i])
                            {
                                isExist = true;
                                break;
                            }
                        }
                        if (isExist)
                        {
                            continue;
                        }
                        Label labelDir = new Label();
                        labelDir.Location = new System.Drawing.Point(DirX, DirY);
                        labelDir.Width = 75;
                        labelDir.Name = "BMPDIR" + DirIndex.ToString();
                        labelDir.Text = "图片目录：";
                        // The path is added before DirIndex is increased, which keeps ListDir
                        // index i paired with the controls named with i.
                        ListDir.Add(paths[i]);
                        this.Controls.Add(labelDir);
                        TextBox t = new TextBox();
                        t.Width = 500;
                        t.Name = "BMPTXT" + DirIndex.ToString();
                        t.Text = paths[i];
                        t.Location = new System.Drawing.Point(DirX + 80, DirY);
                        this.Controls.Add(t);
                        ComboBox combo1 = new ComboBox();
                        combo1.Name = "BMPCombo" + DirIndex.ToString();
                        // Format choices come from ParamFo. Selecting index 4 below needs at least
                        // five comma-separated entries, or the assignment throws
                        // ArgumentOutOfRangeException.
                        string[] s = ParamFo.Split(',');
                        for (int j = 0; j < s.Length; j++)
                        {
                            combo1.Items.Add(s[j]);
                        }
                        combo1.Location = new System.Drawing.Point(DirX + ShiftX, DirY);
                        combo1.SelectedIndex = 4;
                        this.Controls.Add(combo1);

                        combo1 = new ComboBox();
                        combo1.Name = "COMPCombo" + DirIndex.ToString();
                        combo1.Size = new System.Drawing.Size(60, 20);

                        // The compression choices match comboCompress item for item, so copying
                        // its SelectedIndex below picks the same entry. Example: the main combo on
                        // "RLA" (index 2) makes every newly dropped row start on "RLA".
                        s = "无,cRLA,RLA,RLAD,RLE".Split(',');
                        for (int j = 0; j < s.Length; j++)
                        {
                            combo1.Items.Add(s[j]);
                        }
                        combo1.Location = new System.Drawing.Point(DirX + ShiftX1 + ShiftX, DirY);
                        combo1.SelectedIndex = -1;
                        combo1.SelectedIndex = comboCompress.SelectedIndex;
                        // The index and the y position move on only after a row is built, so the
                        // next dropped folder gets new names and sits 30 pixels lower.
                        DirIndex++;
                        DirY = DirY + 30;
                        this.Controls.Add(combo1);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Link cursor only for file drops. For any other data the effect is None, so
        /// SwitchBMP_DragDrop is never raised for it.
        /// </summary>
        private void SwitchBMP_DragEnter(object sender, DragEventArgs e)
        {
            //e.Data对象所具有的格式是作为一个文件的Drop对象；
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void label1_DragEnter(object sender, DragEventArgs e)
        {
            //e.Data对象所具有的格式是作为一个文件的Drop对象；
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Only the label's text shows the dropped path. The save directory and
        /// CommonClass.SavePath stay unchanged, since those are set through textSaveDir.
        /// </summary>
        private void label1_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (paths.Length > 0)
                {
                    label1.Text = "输出文件目录 ：" + paths[0];
                }
            }
        }

        private void btnSwitch_Click(object sender, EventArgs e)
        {
            // A second click while the worker is running changes nothing, because the lists it
            // reads are not cleared or refilled during a run.
            if (StartSwitch == true)
            {
                MessageBox.Show("图片正在转换，请稍后！");
            }
            else
            {
                ProgressBar.Value = 0;
                // The combos' Text is copied rather than SelectedItem, so a value typed into a
                // combo is passed to the tool as well. Find(...)[0] needs row i to exist for every
                // i below ListDir.Count.
                ListModel.Clear();
                for (int i = 0; i < ListDir.Count; i++)
                {
                    ComboBox combo1 = this.Controls.Find("BMPCombo" + i.ToString(), false)[0] as ComboBox;
                    ListModel.Add(combo1.Text);
                }

                ListComp.Clear();
                for (int i = 0; i < ListDir.Count; i++)
                {
                    ComboBox combo1 = this.Controls.Find("COMPCombo" + i.ToString(), false)[0] as ComboBox;
                    ListComp.Add(combo1.Text);
                }
                CompressModel = comboCompress.Text;
                // The flag is set last, after ListModel, ListComp and CompressModel are filled,
                // because the polling thread starts reading them as soon as it sees true.
                StartSwitch = true;
            }
        }

        private void SwitchBMP_Load(object sender, EventArgs e)
        {
            // Index 0 is "无", meaning no compression by default. New rows copy this choice in
            // SwitchBMP_DragDrop.
            comboCompress.SelectedIndex = 0;
            Log.LocalPath = Application.StartupPath;

            // When the saved tool path does not point to an existing file, it falls back to
            // ResourceGenerator.exe in the program folder and saves that path back, so the next
            // start finds it.
            textToolsFile.Text = XMLClass.ReadXML("ToolsFile");
            if (System.IO.File.Exists(textToolsFile.Text) == false)
            {
                textToolsFile.Text = Application.StartupPath + "\\ResourceGenerator.exe";
                XMLClass.WriteXML("ToolsFile", textToolsFile.Text);
            }
            textSaveDir.Text = XMLClass.ReadXML("SaveDirectory");
            // The setting value gets a leading backslash so that it can be appended directly to
            // SavePath when paths are built.
            HeadFile = "\\" + XMLClass.ReadXML("HeadFile");
            CommonClass.SavePath = textSaveDir.Text;
            ParamFo = XMLClass.ReadXML("ParamFo");
            // Only one worker exists for the life of the form; each conversion runs on it when
            // StartSwitch turns true.
            th = new Thread(new ThreadStart(Start));
            th.Start();
        }

        void Start()
        {
            // Checks StartSwitch every 10 ms. A run always ends in the finally block, which clears
            // the flag even when an exception stops the run.
            while (true)
            {
                if (StartSwitch == true)
                {
                    try
                    {
                        List<string> list = new List<string>();
                        StringBuilder StrIndex = new StringBuilder();
                        // The tool path is read once per run, so editing the box during a run only
                        // affects the next one.
                        string path = textToolsFile.Text;

                        if (!Directory.Exists(CommonClass.SavePath + HeadFile))
                        {
                            Directory.CreateDirectory(CommonClass.SavePath + HeadFile);
                        }

                        MaxItem = 0;
                        #region 统计公总数量
                        // First pass, used only for counting. Example: two folders with 3 and 5
                        // PNGs give MaxItem = 3+1+5+1 = 10, so the maximum becomes 30.
                        for (int i = 0; i < ListDir.Count; i++)
                        {
                            Dir.IsClear = true;
                            Dir.IsRename = true;
                            Dir.SearchFile(ListDir[i], ".PNG");
                            for (int j = 0; j < Dir.FileNameList.Count; j++)
                            {
                                MaxItem++;
                            }
                            //转换头文件、转换Bin、合并文件
                            MaxItem++;
                        }
                        // The progress bar belongs to the UI thread, so every change from this
                        // worker goes through BeginInvoke.
                        ProgressBar.BeginInvoke(new Action(() =>
                        {
                            ProgressBar.Maximum = MaxItem * 3;
                        }
                        ));
                        #endregion

                        this.statusBar.BeginInvoke(new Action(() =>
                        {
                            this.StatusLabel.Text = "数据开始转换。";
                        }));

                        #region 循环生成调用Console 程序
                        for (int i = 0; i < ListDir.Count; i++)
                        {
                            Dir.IsClear = true;
                            Dir.SearchFile(ListDir[i], ".PNG");
                            // Builds one argument template per folder and replaces the
                            // placeholders per file. Example: full path P, name N, SavePath
                            // C:\out, HeadFile \h, format F and compression RLE give "P"
                            // -o"C:\out\h\N.h" -n"N"   -foF -cRLE.
                            string paramTemplate = "\"REPLACEDIR\" -o\"" + CommonClass.SavePath + HeadFile + "\\REPLACENAME.h\"";
                            paramTemplate = paramTemplate + " -n\"REPLACENAME\"   -fo" + ListModel[i];
                            // An empty choice or "无" leaves out the -c switch, so that folder's
                            // images are converted without compression.
                            if (ListComp[i] != "" && ListComp[i].Trim() != "无")
                            {
                                paramTemplate += " -c" + ListComp[i];
                            }

                            list.Clear();
                            // FileNameList and FullfileList are read with the same index j, so
                            // name j and path j belong to the same image.
                            for (int j = 0; j < Dir.FileNameList.Count; j++)
                            {
                                string fileFullName = Dir.FullfileList[j];

                                int x = 0, y = 0;
                                CommonClass.GetXY(fileFullName, out x, out y);
                                // Height-like y comes before x in each entry, the reverse of
                                // GetXY's out-parameter order.
                                StrIndex.AppendLine("   {" + y.ToString() + ",    " + x.ToString() + "},    /*" + Dir.FileNameList[j] + "*/");
                                string finalParam = paramTemplate.Replace("REPLACENAME", Dir.FileNameList[j]).Replace("REPLACEDIR", Dir.FullfileList[j]);
                                list.Add(finalParam);
                                Log.WriteLog(finalParam);
                            }

                            #region 调用process
                            // One Process object is reused for every file in the folder. ReadToEnd
                            // blocks until the tool closes its output, so the tool runs one file
                            // at a time.
                            Process p = new Process();
                            p.StartInfo.FileName = path;
                            try
                            {
                                for (int j = 0; j < list.Count; j++)
                                {
                                    p.StartInfo.Arguments = list[j];
                                    p.StartInfo.UseShellExecute = false;      //不使用shell启动
                                    p.StartInfo.RedirectStandardInput = true; //重定向标准输入字符串
                                    p.StartInfo.RedirectStandardOutput = true;//重定向标准输出字符串
                                    p.StartInfo.RedirectStandardError = false; //不重定向标准错误，无人读取的管道写满会卡住子进程
                                    p.StartInfo.CreateNoWindow = true;        //不显示cmd.exe的小黑窗
                                    p.Start();

                                    string output = p.StandardOutput.ReadToEnd();
                                    Log.WriteLog(list[j]);
                                    Log.WriteLog(output);
                                    ProgressBar.BeginInvoke(new Action(() =>
                                    {
                                        try
                                        {
                                            // Increments can pass Maximum, because MergeFile adds
                                            // one per header line read. The empty catch drops the
                                            // resulting exception so the run goes on.
                                            ProgressBar.Value += 1;
                                        }
                                        catch { }
                                    }
                                    ));
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure here ends the remaining files of this folder only; the
                                // loop still moves on to the next folder.
                                Log.WriteLog("转换数据异常" + ex.Message);
                            }
                            #endregion
                        }
                        #endregion
                        this.statusBar.BeginInvoke(new Action(() =>
                        {
                            this.StatusLabel.Text = "头文件转换完毕。";
                        }));

                        // Makes the relative file names image.bin and romData.bin passed to
                        // data_cnv_off.exe resolve inside the save directory.
                        Environment.CurrentDirectory = CommonClass.SavePath;

                        #region 转换Bin文件
                        // HtoBin.exe gets the header subfolder as its only quoted argument; its
                        // output is logged and adds one unit of progress.
                        Process proc = new Process();
                        proc.StartInfo.FileName = "HtoBin.exe";
                        proc.StartInfo.Arguments = "\"" + CommonClass.SavePath + HeadFile + "\"";
                        proc.StartInfo.UseShellExecute = false;      //不使用shell启动
                        proc.StartInfo.RedirectStandardInput = true; //重定向标准输入字符串
                        proc.StartInfo.RedirectStandardOutput = true;//重定向标准输出字符串
                        proc.StartInfo.RedirectStandardError = false; //不重定向标准错误，无人读取的管道写满会卡住子进程
                        proc.StartInfo.CreateNoWindow = true;        //不显示cmd.exe的小黑窗
                        proc.Start();
                        string output2 = proc.StandardOutput.ReadToEnd();
                        Log.WriteLog(output2);
                        ProgressBar.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                ProgressBar.Value += 1;
                            }
                            catch { }
                        }
                        ));
                        proc = new Process();
                        // Runs after HtoBin.exe has finished, because ReadToEnd above waits for
                        // its output to end.
                        proc.StartInfo.FileName = "data_cnv_off.exe";
                        proc.StartInfo.Arguments = "image.bin romData.bin";
                        proc.StartInfo.UseShellExecute = false;      //不使用shell启动
                        proc.StartInfo.RedirectStandardInput = true; //重定向标准输入字符串
                        proc.StartInfo.RedirectStandardOutput = true;//重定向标准输出字符串
                        proc.StartInfo.RedirectStandardError = false; //不重定向标准错误，无人读取的管道写满会卡住子进程
                        proc.StartInfo.CreateNoWindow = true;        //不显示cmd.exe的小黑窗
                        proc.Start();
                        string output3 = proc.StandardOutput.ReadToEnd();
                        Log.WriteLog(output3);
                        ProgressBar.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                ProgressBar.Value += 1;
                            }
                            catch { }
                        }
                        ));
                        this.statusBar.BeginInvoke(new Action(() =>
                        {
                            this.StatusLabel.Text = "Bin文件转换完毕。";
                        }));
                        #endregion


                        // sb and sbAddressList are recreated before each merge so that text from
                        // an earlier run is not written again.
                        sb = new StringBuilder();
                        sbAddressList = new StringBuilder();
                        MergeFile();//协会文件，地址
                        #region 写出到合并文件到文件
                        try
                        {
                            // Files are written with ASCII encoding, so any non-ASCII character in
                            // the merged text is stored as '?'.
                            FileStream FileSystem = new FileStream(textSaveDir.Text + "\\Merge.h", FileMode.Create, FileAccess.Write, FileShare.Read);
                            StreamWriter sw = new StreamWriter(FileSystem, Encoding.ASCII);
                            sw.WriteLine(sb.ToString());
                            sw.Flush();
                            FileSystem.Flush();
                            sw.Close();
                            FileSystem.Close();

                            FileSystem = new FileStream(textSaveDir.Text + "\\image_address400.h", FileMode.Create, FileAccess.Write, FileShare.Read);
                            sw = new StreamWriter(FileSystem, Encoding.ASCII);
                            sw.WriteLine(sbAddressList.ToString());
                            sw.Flush();
                            FileSystem.Flush();
                            sw.Close();
                            FileSystem.Close();


                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }

                        #endregion

                        // The coordinate lines from all folders are written to the save directory
                        // after the merge files.
                        CommonClass.CreateFile(StrIndex, textSaveDir.Text);
                        this.statusBar.BeginInvoke(new Action(() =>
                        {
                            this.StatusLabel.Text = "数据合并完毕。";
                        }));
                        // The message box is posted to the form's thread so that it does not block
                        // this worker.
                        this.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("数据处理完毕！");
                        }));
                    }
                    catch (Exception exp)
                    {
                        // Any failure in the run is only logged; the "数据处理完毕" box is shown only
                        // when every step finished.
                        Log.WriteLog(exp.Message);
                    }
                    finally
                    {
                        // Clearing the flag here lets the next button click start a new run,
                        // whether this one succeeded or failed.
                        StartSwitch = false;
                    }
                }
                else
                {
                    MaxItem = 0;
                    Thread.Sleep(10);
                }
            }
        }

        void MergeFile()
        {
            List<string> templist = new List<string>();

            #region 读取生成文件
            // Reads image_address.h from the save directory. That file has to exist before
            // MergeFile runs, or the FileStream constructor throws and the run ends in Start's
            // catch.
            FileStream FileSystem = new FileStream(textSaveDir.Text + "\\image_address.h", FileMode.Open, FileAccess.Read);
            using (StreamReader sr = new StreamReader(FileSystem, Encoding.Default))
            {
                // The last line is added after the loop because the do/while stops as soon as
                // EndOfStream is true, before that line is stored; a one-line file has none left.
                string strLine = sr.ReadLine();
                do
                {
                    // The empty-prefix test passes for every string, so each line read is kept.
                    if (strLine.StartsWith("")) templist.Add(strLine);
                    strLine = sr.ReadLine();
                } while (!sr.EndOfStream);
                if (strLine != null) templist.Add(strLine); //加入最后一个判断
            }
            #endregion
            #region 处理地图和界面地址
            // Numbers the #define lines from 0 in the order they appear; that order becomes the
            // index in image_Index.h.
            int sbIndexNum = 0;
            for (int i = 0; i < templist.Count; i++)
            {
                bool inDataBlock = false;
                // Each line is split on single spaces, with arr[1] as the name and arr[2] as the
                // value. Example: "#define logo 0x100" writes "#define logo 0x100+0x40000000" to
                // the address list and "#define logo 0" to the index list.
                if (templist[i].StartsWith("#define"))
                {
                    sbAddressList.AppendLine(templist[i] + "+0x40000000");
                    string[] arr = templist[i].Split(' ');
                    string strIndex = arr[0] + " " + arr[1] + " " + sbIndexNum.ToString();
                    sbIndexNum++;
                    sbIndexList.AppendLine(strIndex);
                    // Opens the header the tool wrote for this name, HeadFile\logo.h in the
                    // example, and copies its array body into sb.
                    FileSystem = new FileStream(textSaveDir.Text + HeadFile + "\\" + arr[1] + ".h", FileMode.Open, FileAccess.Read);
                    using (StreamReader sr = new StreamReader(FileSystem, Encoding.Default))
                    {
                        string strLine = sr.ReadLine();
                        do
                        {
                            // The array declaration line opens an entry ",{0x100,{" and starts
                            // copying. The line starting with the color/index comment closes it
                            // with "}}" and stops reading that file. Lines before the declaration
                            // are skipped.
                            if (strLine.StartsWith("const unsigned char"))
                            {
                                sb.AppendLine(",{" + arr[2] + ",{");
                                strLine = sr.ReadLine();
                                inDataBlock = true;
                                // In a do/while, continue jumps to the EndOfStream test, so the
                                // loop still stops at end of file after skipping the declaration
                                // line.
                                continue;
                            }
                            else if (strLine.Trim().StartsWith("/* color / index data */"))
                            {
                                sb.AppendLine("}}");
                                break;
                            }
                            if (inDataBlock)
                            {
                                sb.AppendLine(strLine);
                            }
                            strLine = sr.ReadLine();
                            // Adds one progress unit per header line handled. This is what can
                            // push Value past Maximum, and the empty catch absorbs that.
                            ProgressBar.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    ProgressBar.Value += 1;
                                }
                                catch { }
                            }
                            ));
                        } while (!sr.EndOfStream);
                    }
                }
            }
            #endregion
            #region 写入
            try
            {
                // Writes the numbered index list and then clears it, so the next run starts with
                // an empty list.
                FileSystem = new FileStream(textSaveDir.Text + "\\image_Index.h", FileMode.Create, FileAccess.Write, FileShare.Read);
                StreamWriter sw = new StreamWriter(FileSystem, Encoding.ASCII);
                sw.WriteLine(sbIndexList.ToString());
                sw.Flush();
                FileSystem.Flush();
                sw.Close();
                FileSystem.Close();
                sbIndexList.Clear();
            }
            catch (Exception exp)
            {
                throw exp;
            }
            #endregion
        }

        /// <summary>
        /// Removes every dynamic row created by drops, using the indices 0 to DirIndex-1 that were
        /// used in their names, then resets the counters. New rows start again at the first row's DirY 140.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Rows are found only by their generated names, so the loop covers every row made
            // since the last clear.
            DirY = 140;
            for (int i = 0; i < DirIndex; i++)
            {
                RemoveControl("BMPDIR" + i.ToString());
                RemoveControl("BMPCombo" + i.ToString());
                RemoveControl("BMPTXT" + i.ToString());
                RemoveControl("COMPCombo" + i.ToString());
            }
            DirIndex = 0;
            // Emptying ListDir keeps btnSwitch_Click from looking up combos that were just
            // removed.
            ListDir.Clear();
            ListComp.Clear();
        }

        /// <summary>
        /// Removes only the first direct child with that name; a name that is not found is ignored.
        /// </summary>
        private void RemoveControl(string ControlName)
        {
            Control[] ctrls = this.Controls.Find(ControlName, false);
            if (ctrls.Length > 0)
            {
                this.Controls.Remove(ctrls[0]);
            }
        }

        private void textSaveDir_DragEnter(object sender, DragEventArgs e)
        {
            //e.Data对象所具有的格式是作为一个文件的Drop对象；
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Uses the first dropped path only and strips backslashes from both ends; "C:\out\"
        /// becomes "C:\out". The path is saved and copied to CommonClass.SavePath so that the next
        /// run writes there.
        /// </summary>
        private void textSaveDir_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (paths.Length > 0)
                {
                    textSaveDir.Text = paths[0];
                    textSaveDir.Text = textSaveDir.Text.Trim('\\');
                    XMLClass.WriteXML("SaveDirectory", textSaveDir.Text);
                    CommonClass.SavePath = textSaveDir.Text;
                }
            }
        }

        private void textToolsFile_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The dropped path is saved as given, without checking that it exists or is an executable.
        /// </summary>
        private void textToolsFile_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (paths.Length > 0)
                {
                    textToolsFile.Text = paths[0];
                    XMLClass.WriteXML("ToolsFile", textToolsFile.Text);
                }
            }
        }

        private void SwitchBMP_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The worker loops forever, so it is aborted here; otherwise it would keep running
            // after the form closed.
            th.Abort();
        }

        private void textToolsFile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Pressing Enter saves whatever is typed in the box as the tool path.
                XMLClass.WriteXML("ToolsFile", textToolsFile.Text);
                MessageBox.Show("保存成功！");
            }
        }

        private void textSaveDir_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Same trimming as the drop handler, so a typed "C:\out\" is saved as "C:\out".
                textSaveDir.Text = textSaveDir.Text.Trim('\\');
                XMLClass.WriteXML("SaveDirectory", textSaveDir.Text);
                CommonClass.SavePath = textSaveDir.Text;
                MessageBox.Show("保存成功！");
            }
        }

        /// <summary>
        /// Logs each PNG whose x or y from GetXY is odd, with x written as width and y as height.
        /// Example: a 101 by 40 image is logged and a 100 by 40 image is not.
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ListDir.Count; i++)
            {
                Dir.IsClear = true;
                Dir.SearchFile(ListDir[i], ".PNG");
                for (int j = 0; j < Dir.FileNameList.Count; j++)
                {
                    string fileFullName = Dir.FullfileList[j];
                    int x = 0, y = 0;
                    CommonClass.GetXY(fileFullName, out x, out y);
                    string strX = fileFullName + "  宽：" + x.ToString() + "  高：" + y.ToString();
                    if (x % 2 == 1 || y % 2 == 1)
                    {
                        Log.WriteLog(strX);
                    }
                }
            }
            MessageBox.Show("检查完毕，请查看Log文件夹的日志");
        }

        private void btnUpdateImage_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// 16进制字符串转成byte数组
        /// </summary>
        /// <param name="hexString">16进制字符串</param>
        /// <returns></returns>
        public static byte[] HexToByte(string hexString)
        {
            // Spaces are removed, then every two characters become one byte. "0A 1F" gives {0x0A,
            // 0x1F}; an odd trailing character is dropped because Length / 2 rounds down, so "ABC"
            // gives {0xAB}. A non-hex pair throws FormatException.
            hexString = hexString.Replace(" ", "");
            byte[] buffer = new byte[hexString.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return buffer;
        }

        /// <summary>
        /// Swaps the bytes of every pair in a copy, leaving the input untouched. Odd lengths get a
        /// zero byte added first, so {1, 2, 3} becomes {1, 2, 3, 0} and then {2, 1, 0, 3}.
        /// </summary>
        public static byte[] ByteReverse(byte[] ProcessRs)
        {
            byte[] byteTemp;
            if (ProcessRs.Length % 2 == 0)
            {
                byteTemp = new byte[ProcessRs.Length];
            }
            else
            {
                byteTemp = new byte[ProcessRs.Length + 1];
            }
            Array.Copy(ProcessRs, 0, byteTemp, 0, ProcessRs.Length);
            byte[] byteNew = new byte[2];
            for (int i = 0; i < byteTemp.Length; i += 2)
            {
                Array.Copy(byteTemp, i, byteNew, 0, 2);
                Array.Reverse(byteNew);
                Array.Copy(byteNew, 0, byteTemp, i, 2);
            }
            return byteTemp;
        }

        /// <summary>
        /// 从ScreenArt生成的images.h 中取数据，然后放到c文件中，不支持多芯片处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuUpdateRLE_Click(object sender, EventArgs e)
        {
            if (ListDir.Count == 0)
            {
                ListDir.Add("E:\\诊断工具\\OUT");
            }
            bool isArrowRule = true;
            // Counts duplicate names and badly formatted lines. Any count above zero opens
            // Explorer on the LOG folder at the end.
            int RepeatNum = 0;
            if (ListDir.Count == 1)
            {
                List<string> l = new List<string>();
                List<string> l2 = new List<string>();

                #region Images,处理Images.h 分为三部分，前面29行为定义头文件后面有几行自动生成
                string imagesFile = ListDir[0] + "\\images.h";
                int iLineIndex = 0;
                if (!System.IO.File.Exists(imagesFile))
                {
                    MessageBox.Show("没检查到images.h，请确认另存为选择的图片输出格式");
                }
                else
                {
                    DAL.File.FileToList(out l, imagesFile);
                    foreach (string text in l)
                    {
                        iLineIndex++;
                        // A line with " X" after its first character is an image line and is
                        // replaced by its name plus a comma. Example: "IMG_A X5_Y6 ..." becomes
                        // "IMG_A,".
                        int offset = text.Trim().IndexOf(" X");
                        if (offset > 0)
                        {
                            string imageName = text.Trim().Substring(0, offset + 1).Trim();
                            // The duplicate check searches all output lines so far, but only the
                            // "name," entries can match.
                            if (l2.Contains(imageName + ","))
                            {
                                Log.WriteLog(imageName + " 重名");
                                RepeatNum++;
                            }
                            l2.Add(imageName + ",");
                        }
                        else
                        {
                            if (iLineIndex > 30 && isArrowRule)
                            {
                                if (text.Trim() == "")
                                {
                                    isArrowRule = false;
                                }
                                else   //中间定义行都必须有X，否则具体定义出错
                                {
                                    Log.WriteLog(text + " 格式解析错误");
                                    RepeatNum++;
                                }
                            }
                            l2.Add(text);
                            if (iLineIndex == 15)
                                l2.Add("#define rle     33u");
                        }
                    }
                    DAL.File.ListToFile(l2, ListDir[0] + "\\images.h");
                }
                #endregion
                #region  Images.c
                string FileC = ListDir[0] + "\\images.c";
                if (!System.IO.File.Exists(FileC))
                {
                    MessageBox.Show("没检查到images.c，请确认是否存在");
                }
                else
                {
                    l2.Clear();
                    DAL.File.FileToList(out l, FileC);
                    foreach (string text in l)
                    {
                        // The name is taken from character 8 up to ".bin", so ".bin" must appear
                        // at index 8 or later, or Substring throws.
                        int offset = text.IndexOf(".bin");
                        if (offset > 0)
                        {
                            string imageName = text.Substring(8, offset - 8);

                            int x = 0, y = 0;
                            string FileImagebin = ListDir[0] + "\\Image\\" + imageName + ".png";
                            CommonClass.GetXY(FileImagebin, out x, out y);
                            // The part after the first space gives the coordinates. Example:
                            // "x12_y34" becomes "X12" and "Y34", then trimming spaces and the
                            // letter gives XY "12" and YY "34".
                            string[] s1 = imageName.Split(' ');
                            if (s1.Length > 1)
                            {
                                string XY = "0";
                                string YY = "0";
                                try
                                {
                                    XY = s1[1].Split('_')[0].ToUpper().Trim(" X".ToCharArray());
                                    YY = s1[1].Split('_')[1].ToUpper().Trim(" Y".ToCharArray());
                                }
                                catch
                                {

                                }
                                if (XY.Trim() == "")
                                {
                                    XY = "0";
                                }
                                if (YY.Trim() == "")
                                {
                                    YY = "0";
                                }
                                // Only lines containing the exact placeholder "0u, 0u, 0u, 0u,
                                // Font," change. It becomes "12u, 34u, w u, h u, rle,", with the
                                // width and height from GetXY on Image\name.png.
                                l2.Add(text.Replace("0u, 0u, 0u, 0u, Font,", XY + "u, " + YY + "u, " + x.ToString() + "u, " + y.ToString() + "u, rle,"));
                            }
                            else
                            {
                                l2.Add(text);
                            }
                        }
                        else
                        {
                            l2.Add(text);
                        }
                    }
                    DAL.File.ListToFile(l2, ListDir[0] + "\\images.c");
                    if (RepeatNum > 0)
                    {
                        System.Diagnostics.Process.Start("Explorer.exe", "/select,\""
                                + Application.StartupPath + "\\LOG\"");
                    }
                    MessageBox.Show("Images 文件转换完毕");
                }
                #endregion Images.c
            }
        }

        /// <summary>
        /// 从realtek-screenart生成的images.c 中取数据，然后放到h文件中，不支持多芯片处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuExchangeFile_Click(object sender, EventArgs e)
        {
            if (ListDir.Count == 1)
            {
                List<string> l = new List<string>();
                List<string> l2 = new List<string>();
                
                string imageFileName = ListDir[0] + "\\images.c";
                #region 处理所有生成的C文件
                // Every .c file in the folder adds to one images.h. The first line of each file is
                // rewritten and the remaining lines are copied unchanged.
                DAL.File.SearchFile(ListDir[0], "c");
                List<String> L = DAL.File.FileNameList;
                foreach (string s in L)
                {
                    List<String> l1 = new List<string>();
                    DAL.File.FileToList(out l1, ListDir[0] + "\\" + s);
                    for (int i = 0; i < l1.Count; i++)
                    {
                        if (i == 0)
                        {
                            #region 取定义相关的数据
                            try
                            {
                                // Example: file "pic X1.c" with first line "const unsigned char
                                // pic X1[] = {0,1,2,3,4,5," gives "const unsigned char pic[] =
                                // {2,3,4,5,". Fewer than six comma fields after "[" throws, and
                                // then the line is logged and left out.
                                string[] s1 = l1[i].Split('[')[1].Split(',');
                                l2.Add(l1[i].Split('[')[0].Replace(s.Replace(".c", ""), s.Split(' ')[0].Replace(".c", ""))
                                    + "[] = {" + s1[2] + "," + s1[3] + "," + s1[4] + "," + s1[5] + ",");
                            }
                            catch
                            {
                                Log.WriteLog(l1[i] + " 格式解析错误");
                            }
                            #endregion
                        }
                        else
                        {
                            l2.Add(l1[i]);
                        }
                    }
                }
                DAL.File.ListToFile(l2, ListDir[0] + "\\images.h");
                #endregion
            }
        }
        
        /// <summary>
        /// 从ScreenART生成的images.h 中取数据，然后放到c文件中，不支持多芯片处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuLocal_Click(object sender, EventArgs e)
        {
            if (ListDir.Count == 1)
            {
                List<string> l = new List<string>();
                List<string> l2 = new List<string>();
                List<string> l3 = new List<string>();
                // Reads PicIndex.h from the folder and inserts generated lines into copies of the
                // two template files in the program's Template folder.
                string localFile = ListDir[0] + "\\PicIndex.h";
                if (System.IO.File.Exists(Application.StartupPath + "\\Template\\images.h")
                    && System.IO.File.Exists(Application.StartupPath + "\\Template\\images.c"))
                {
                    DAL.File.FileToList(out l3, Application.StartupPath + "\\Template\\images.h");
                    DAL.File.FileToList(out l2, Application.StartupPath + "\\Template\\images.c");
                }
                else
                {
                    MessageBox.Show("模板文件不存在，请更新 images.h 和 images.c");
                    return;
                }

                int dataCount = 28;
                int cDataCount = 7;
                #region
                //读取生成的locals.h 文件，和创建images地址表及队列
                if (!System.IO.File.Exists(localFile))
                {
                    MessageBox.Show("没检查到images.h，请确认是否存在");
                    return;
                }
                else
                {
                    DAL.File.FileToList(out l, localFile);
                    foreach (string s in l)
                    {
                        // Each line is split on single spaces: sAry[1] is the name, and the
                        // address is sAry[2] or sAry[3]. A line with fewer than three tokens
                        // throws IndexOutOfRangeException.
                        string[] sAry = s.Trim().Split(' ');
                        l3.Insert(dataCount, sAry[1] + ",");
                        if (sAry.Length >= 4)
                        {
                            if (sAry[1].IndexOf("_X") > 0 && sAry[1].IndexOf("_Y") > 0)
                            {
                                string tempStr = sAry[1].Replace("_X", " ");
                                tempStr = tempStr.Replace("_Y", " ");
                                string[] AryStr = tempStr.Split(' ');
                                string XYStr = AryStr[1].ToUpper().Replace("X", "") + "," + AryStr[2].ToUpper().Split('_')[0].Replace("Y", "") + ",";
                                l2.Insert(cDataCount, "{ /*"
                                         + sAry[1] + "*/" + XYStr + "(" + sAry[2] + "+0x80000000 )},");
                            }
                            else if ((sAry[2].IndexOf("X") >= 0 || sAry[2].IndexOf("_X") >= 0) && sAry[2].IndexOf("_Y") > 0)
                            {
                                string[] AryStr = sAry[2].Split('_');
                                string XYStr = AryStr[0].ToUpper().Replace("X", "") + "," + AryStr[1].ToUpper().Replace("Y", "") + ",";
                                l2.Insert(cDataCount, "{ /*"
                                         + sAry[1] + "*/" + XYStr + "(" + sAry[3] + "+0x80000000 )},");
                            }
                            else
                            {
                                l2.Insert(cDataCount, "{/*" + sAry[1] + "*/ 0,0,(" + sAry[2] + "+0x80000000 )},");
                            }
                        }
                        else
                        {
                            l2.Insert(cDataCount, "{/*" + sAry[1] + "*/ 0,0,(" + sAry[2] + "+0x80000000 )},");
                        }
                        cDataCount++;
                        dataCount++;
                    }
                }
                #endregion
                DAL.File.ListToFile(l3, ListDir[0] + "\\images.h");
                DAL.File.ListToFile(l2, ListDir[0] + "\\images.C");
                MessageBox.Show("Images 文件转换完毕");
            }
            else
            {


            }
        }


        private void MenuBinToMem_Click(object sender, EventArgs e)
        {
            if (ListDir.Count == 1)
            {
                List<string> l = new List<string>();
                List<string> l2 = new List<string>();
                string localFile = ListDir[0] + "\\PicIndex.h";
                string PicFile = ListDir[0] + "\\PicData.bin";
                string PicFileC = ListDir[0] + "\\image.h";
                if (!System.IO.File.Exists(PicFile))
                {
                    MessageBox.Show("请检查PicData.bin 是否存在！");

                }
                else if (System.IO.File.Exists(localFile))
                {
                    DAL.File.FileToList(out l, localFile);
                    using (BinaryReader objBinRead = new BinaryReader(new FileStream(PicFile, FileMode.Open)))
                    {
                        // The first 32 bytes of PicData.bin are skipped. After that, each image's
                        // bytes are read one after another and not taken from its start offset, so
                        // the defines must follow the data order with no gaps.
                        objBinRead.ReadBytes(32);
                        for (int i = 0; i < l.Count; i++)
                        {
                            int PicStart = 0;
                            int PicEnd = 0;
                            if (l[i].StartsWith("#define"))
                            {
                                // Size is the next line's hex value minus this one. Example:
                                // "#define A 0x20" followed by "#define B 0x120" reads 256 bytes
                                // for A. The next line must also split into at least three
                                // space-separated fields.
                                if (i < l.Count - 1)
                                {
                                    string[] sAry = l[i].Split(' ');
                                    string[] sAryEnd = l[i + 1].Split(' ');
                                    PicStart = Int32.Parse(sAry[2].ToUpper().Replace("0X", ""), System.Globalization.NumberStyles.HexNumber);
                                    PicEnd = Int32.Parse(sAryEnd[2].ToUpper().Replace("0X", ""), System.Globalization.NumberStyles.HexNumber);

                                }
                                else
                                {
                                    string[] sAry = l[i].Split(' ');
                                    PicStart = Int32.Parse(sAry[2].ToUpper().Replace("0X", ""), System.Globalization.NumberStyles.HexNumber);
                                    PicEnd = 0;
                                }
                                byte[] bytePic;
                                if (PicEnd == 0)
                                {
                                    // The last define, or one followed by a zero value, takes up
                                    // to 10240 bytes. Near the end of the file ReadBytes returns
                                    // fewer, and the array size written uses the count actually
                                    // read.
                                    bytePic = objBinRead.ReadBytes(10240);
                                }
                                else
                                {
                                    bytePic = objBinRead.ReadBytes( PicEnd - PicStart);
                                }
                                // Writes "unsigned char A[256] = {" followed by rows of 16 "0xNN,
                                // " values each, then a line that ends in "};" and two line
                                // breaks.
                                l2.Add("unsigned char "+l[i].Split(' ')[1] + "[" + bytePic.Length.ToString() +"] = {");
                                string strC = "     ";
                                for (int ii = 0;ii< bytePic.Length;ii++)
                                {
                                    strC += "0x"+bytePic[ii].ToString("X2") + ", ";
                                    if ((ii + 1) % 16 == 0)
                                    {
                                        l2.Add(strC);
                                        strC = "     ";
                                    }
                                }
                                strC = strC + "};\r\n\r\n";
                                l2.Add(strC);
                            
                            }
                        }
                    }
                    DAL.File.ListToFile(l2,ListDir[0] +"\\images.h");
                    MessageBox.Show("转换完毕！");
                }
                else
                {
                    MessageBox.Show("没检查到images.h，请确认是否存在");
                    return;
                }
            }
            else
            {

            }
        }
    }


}
