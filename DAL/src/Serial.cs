/*
 * Configures a serial port from SerialParameter and runs a background thread that alternates
 * between reporting received data and sending queued commands. The port's DataReceived handler
 * appends incoming bytes to RecvBuff and raises RecvCount. Every 100 ms the thread checks
 * RecvCount and, if data is waiting, calls OnReceiveMsgHandle under RecvLock and then resets the
 * count. Only when nothing is pending does it send one command, taken from the write queue first
 * and then from the read queue. RtuType records the queue type of the last command sent, so the
 * receive callback can tell which request a reply belongs to.
 */
using System;
using System.Collections;
using System.IO.Ports;

namespace DAL
{
    /// <summary>
    /// 串口参数
    /// </summary>
    public class SerialParameter
    {
        private string _PortName;
        private int _BaudRate;
        private string _ParityName;

        private int _DataBits;
        public string PortName { get { return _PortName; } set { _PortName = value; } }
        public int BaudRate { get { return _BaudRate; } set { _BaudRate = value; } }
        public string ParityName { get { return _ParityName; } set { _ParityName = value; } }
        public int DataBits { get { return _DataBits; } set { _DataBits = value; } }

        /// <summary>
        /// Defaults: COM1, 19200 baud, no parity, 8 data bits.
        /// </summary>
        public SerialParameter()
        {
            PortName = "COM1";
            BaudRate = 19200;
            ParityName = "NONE";
            DataBits = 8;
        }

        /// <summary>
        /// Matches only the exact upper-case names; any other value, such as "odd" or null, gives
        /// Parity.None.
        /// </summary>
        public static Parity SwitchParity(string ParityName)
        {
            if (ParityName == "ODD")
            {
                return Parity.Odd;
            }
            else if (ParityName == "EVEN")
            {
                return Parity.Even;
            }
            else if (ParityName == "MARK")
            {
                return Parity.Mark;
            }
            else if (ParityName == "SPACE")
            {
                return Parity.Space;
            }
            return Parity.None;
        }
    }


    /// <summary>
    /// 队列结构命令类
    /// </summary>
    [Serializable]
    class QueueCmd
    {
        /// <summary>
        /// Raw bytes written to the port as they are.
        /// </summary>
        public byte[] MsgByte;
        /// <summary>
        /// Caller-chosen tag copied into RtuType when this command is sent.
        /// </summary>
        public int QueueType;
    }

    /// <summary>
    /// 串口接收到数据委托
    /// </summary>
    public delegate void OnReceiveMsg();

    /// <summary>
    /// 发生错误回调代理
    /// </summary>
    /// <param name="ErrMsg">错误消息</param>
    public delegate void OnErrorMsg(string ErrMsg);

    /// <summary>
    /// 串口通讯类
    /// </summary>
    public class SerialClass
    {
        #region 事件
        /// <summary>
        /// 串口接收到数据事件
        /// </summary>
        public event OnReceiveMsg OnReceiveMsgHandle;
        /// <summary>
        /// 发生错误消息回调
        /// </summary>
        public event OnErrorMsg OnErrorMsgHandle;
        #endregion

        #region 变量
        /// <summary>
        /// 发送线程
        /// </summary>
        private System.Threading.Thread thSend;
        /// <summary>
        /// 队列类型
        /// </summary>
        public int RtuType { get; set; }
        /// <summary>
        /// 接收字节数组计数
        /// </summary>
        public int RecvCount { get; set; }

        /// <summary>
        /// 串口名称
        /// </summary>
        private string SerialPortName;
        /// <summary>
        /// 串口
        /// </summary>
        private SerialPort Port;
        /// <summary>
        /// 接收消息队列
        /// </summary>
        private Queue MsgReadQueue = Queue.Synchronized(new Queue());
        /// <summary>
        /// 发送消息队列
        /// </summary>
        private Queue MsgWriteQueue = Queue.Synchronized(new Queue());
        /// <summary>
        /// 接收到数据存储
        /// </summary>
        public byte[] RecvBuff { get; set; }
        /// <summary>
        /// 队列类型命令
        /// </summary>
        private QueueCmd qc;
        /// <summary>
        /// 接收缓存与计数锁，回调处理期间收到的数据不被清零丢弃
        /// </summary>
        private readonly object RecvLock = new object();
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化串口通信
        /// </summary>
        /// <param name="Parameter">串口参数</param>
        public SerialClass(SerialParameter Parameter)
        {
            RtuType = 0;
            SerialPortName = Parameter.PortName;
            Port = new SerialPort();
            // Fixed 500-byte buffer; RecvCount is both the fill level and the index where the next
            // bytes are written.
            RecvBuff = new byte[500];
            RecvCount = 0;
            // If setup or Open fails, the error is only logged, and the send thread still starts;
            // it then finds the port closed and reports the failure through OnErrorMsgHandle.
            try
            {
                Port.PortName = Parameter.PortName; //端口
                Port.BaudRate = Parameter.BaudRate; //波特率  
                Port.StopBits = StopBits.One; //系统默认1位
                Port.ReadTimeout = 250; //设置读取超时为250毫秒
                Port.DataBits = Parameter.DataBits;//数据位
                Port.Parity = SerialParameter.SwitchParity(Parameter.ParityName);//校验位
                Port.DataReceived += new SerialDataReceivedEventHandler(ConnPort_DataReceived);
                Port.Open();
            }
            catch
            {
                Log.WriteLog(SerialPortName + "  BaudRate:" + Parameter.BaudRate.ToString() + " Parity: " + Parameter.ParityName + "初始化失败，请检查配置信息。");
            }
            //启动监听线程
            thSend = new System.Threading.Thread(new System.Threading.ThreadStart(SendMsg));
            // A background thread does not keep the process running once the foreground threads
            // have ended.
            this.thSend.IsBackground = true;
            thSend.Start();
        }
        #endregion

        /// <summary>
        /// 析构函数
        /// </summary>
        ~SerialClass()
        {
            this.thSend.Abort();
        }

        /// <summary>
        /// 串口接收数据事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                int bs = Port.BytesToRead;
                byte[] bsText = new byte[bs];
                Port.Read(bsText, 0, bs);
                lock (RecvLock)
                {
                    // Appends at the current count; if the total would go past the 500-byte
                    // buffer, Array.Copy throws and the exception is logged.
                    Array.Copy(bsText, 0, RecvBuff, RecvCount, bsText.Length);
                    RecvCount = RecvCount + bsText.Length;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(SerialPortName + " 接收异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 判断没有接收，发送
        /// </summary>
        private void SendMsg()
        {
            while (true)
            {
                // Waits one second, reports through the error event, then ends the thread; the
                // loop does not try to reopen the port.
                if (Port.IsOpen == false)
                {
                    System.Threading.Thread.Sleep(1000);
                    OnErrorMsgHandle(SerialPortName + "  BaudRate:" + Port.BaudRate.ToString() + " Parity: " + Port.Parity.ToString() + "初始化失败，线程退出。请检查配置信息。");
                    return;
                }
                //收到数据后回调
                if (RecvCount > 0)
                {
                    lock (RecvLock)
                    {
                        // The callback runs while RecvLock is held, so a DataReceived call that
                        // arrives at this point waits and its bytes are not wiped out by the reset
                        // on the next line.
                        OnReceiveMsgHandle();
                        RecvCount = 0;
                    }
                }
                //没有数据发送
                if (RecvCount == 0)
                {
                    try
                    {
                        //优先写入队列，写入与读取分开
                        if (MsgWriteQueue.Count > 0)
                        {
                            qc = (QueueCmd)MsgWriteQueue.Dequeue();
                            RtuType = qc.QueueType;
                            Port.Write(qc.MsgByte, 0, qc.MsgByte.Length);
                        }
                        else if (MsgReadQueue.Count > 0)
                        {
                            qc = (QueueCmd)MsgReadQueue.Dequeue();
                            RtuType = qc.QueueType;
                            Port.Write(qc.MsgByte, 0, qc.MsgByte.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        OnErrorMsgHandle(SerialPortName + " 发送异常：" + ex.Message);
                    }
                }
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 加入串口读取队列
        /// </summary>
        /// <param name="bsMsg"></param>
        /// <returns></returns>
        public void AddReadQueue(byte[] bsMsg, int QueueType)
        {
            QueueCmd qc = new QueueCmd();
            qc.MsgByte = bsMsg;
            qc.QueueType = QueueType;
            MsgReadQueue.Enqueue(qc);
        }

        /// <summary>
        /// 加入串口写入队列
        /// </summary>
        /// <param name="bsMsg"></param>
        /// <returns></returns>
        public void AddWriteQueue(byte[] bsMsg, int QueueType)
        {
            QueueCmd qc = new QueueCmd();
            qc.MsgByte = bsMsg;
            qc.QueueType = QueueType;
            MsgWriteQueue.Enqueue(qc);
        }
    }
}
