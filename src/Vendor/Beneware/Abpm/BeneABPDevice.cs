/*
 * Declares the managed entry points into the native BeneABPDevice.dll, which drives a
 * blood-pressure recording device: it opens and closes the port, syncs time, sets up and starts a
 * recording, extracts results, waveforms and diagnosis text, and handles OEM activation and
 * firmware upgrade. Each member is a static extern P/Invoke stub using the Cdecl convention and
 * has no managed body, so the class itself keeps no state. Results come back through arrays that
 * the caller allocates, together with their capacity. The second group of functions exchanges JSON
 * text in byte arrays instead of many separate parameters.
 */
using System.Runtime.InteropServices;

namespace LiveCapture.Vendor.Beneware.Abpm
{
    /// <summary>
    /// The runtime looks up the library by file name on the first call to any of these functions,
    /// not when this class loads. A missing DLL or export therefore shows up only then, as
    /// DllNotFoundException or EntryPointNotFoundException. Byte, short and int arrays are
    /// blittable, so they are pinned and passed by address, and whatever the native side writes
    /// appears in the same managed array. The length passed must not exceed the array's real size,
    /// because the native code sees only the pointer. Functions declared bool read a 4-byte Win32
    /// BOOL by default, and LPStr parameters are sent as null-terminated ANSI copies.
    /// </summary>
    public class BeneABPDevice
    {
        // 1.  打开设备
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_OpenDevice(int uiComNum, int type);

        // 2.  关闭设备
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static void BeneABP_CloseDevice();

        // 3.  设备是否已经初始化
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_IsDeviceOpened();

        // 4.  同步设备时间
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_SyncTime();

        // 5.  获取设备系统信息
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_GetSystemInfo(byte[] buf);

        // 6.  初始化设备
        /**
         * @param buf 采集参数
         * @param flag 是否重新初始化数据，1重新  0不重新
         */
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_Init(byte[] buf, int flag);

        // 7.  开始测量
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_RecordStart();

        // 8.  抽取测量数据工具，因结构体数据类型不方便作为参数传递，建议调用前先分配两个数组用来拿出极值数据和波形数据
        // BeneABPResultInfo  resultInfo[BENEABP_MAX_READING]，用于拿出极值数据，如Systolic值，这些数据会在GetDiagnoseString函数里汇总出来
        // short  data[480]，用于拿出波形数据，Index基于1计数
        /**
        * @param index   数据抽取条件 0：整个文件 大于0：按index的分组抽取
        */
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_GetResultInfo(byte[] digBuf, int index);

        // 9.  抽取测量波形数据，需要数据长度
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetResultData(short[] buf, int len, int index);

        // 10. 枚举当前连接的设备
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_EnumDevice(int[] buf, int len, int type);

        // 11. 获取质量信号
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetQualityCode(byte qualityCode);

        // 12.  获取测量结果诊断字符串
        /**
        * @param resultInfoArray  使用BeneABP_GetResultInfo查询的数据，如果之前查询过数据数据，resultInfoArray可以传空
        * @param infoCount        结果数量，如果resultInfoArray不为空，则需要同时传递数组长度
        * @param digBuf           诊断字符串
        * @param maxBufLen        诊断字符串容量
        * @param summaryInfo      汇总信息，传NULL则不获取，如果需要获取，传BENEABP_SUMMARY_INFO_SIZE byte的数
        * @param limit            报警限制容量，传NULL则不获取，如果需要获取，传BENEABP_LIMIT_INFO_SIZE byte
        * @return                 诊断结果长度，以字节为单位
        */
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetDiagnoseString(BeneABPResultInfo[] resultInfoArray, int infoCount, byte[] digBuf, int maxBufLen, byte[] summaryInfo, byte[] limit);




        // 13.  获取设备协议版本号
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetVersionCode();


        //_____________下面是JSON接口，由于调用参数多，使用JSON接口可以简单快捷


        /*
        {
            "com_num":2,
            "type":0
        }
        */
        // 14.  初始化设备json
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_Init_json(byte[] json_data, int len, byte[] ret_data, int ret_len);

        /*
        {
        "device_status": 0,
        "dev_mode": 0,
        "start_time":
        {
            "sec":49,
            "min":34,
            "hour":17,
            "day":25,
            "month":4,
            "year":119,
            "unix":1587907489
        },
        "end_time":
        {
            "sec":49,
            "min":34,
            "hour":17,
            "day":26,
            "month":4,
            "year":119,
            "unix":1587993489
        },
        "time_interval":60,
        "result_num":1,
        "date_area":0,
        "reuse":0,
        "trigger_reason":0,
        "watch_interval":5,
        "presure_limit_up": 225,
        "presure_limit_low": 220,
        "realtime_cur_pressure":100,
        "realtime_trigger_time":0
        }
        */
        // 15.  获取设备系统信息
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetSystemInfo_json(byte[] ret_data, int ret_len);

        /*
        {
            "start":10,
            "len":12,
            "type":0
        }
        */
        // 16.  读取一段测量数据json
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_ReadData_json(byte[] json_data, int len, byte[] ret_data, int ret_len);

        // Json格式: char ret_str[BENEABP_ABPINFO_STRSIZE]
        /*
        {
            "path":"path.bdp"
        }
        */

        //{"syst":"123","diast":"123","ar":[],"hr":123,"cuff":[],"personal_index":0,"dig_index":0,"start_time":{"sec":49,"min":34,"hour":17,"day":26,"month":4,"year":119,"unix":1587993489},"cur_time":{"sec":8,"min":15,"hour":9,"day":26,"month":4,"year":119,"unix":1588033708},"crc_code":123}
        // 17.  读取bdp文件
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_ReadBdpInfo_json(byte[] path, byte[] ret_data, int ret_len);

        // 18.  设置OEM打开激活码
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_SetOemActiveCode([MarshalAs(UnmanagedType.LPStr)]string code);

        // 得到当前设备OEM信息Json格式 char ret_str[BENEABP_OEMINFO_STRSIZE]
        /*
        {
            "code":"ABC12345BENEABPXYZ",
            "model":"SM201",
            "pro_serial":"ABCD1234QWER",
            "active_serial":"ABC12345BENEABPXYZ",
            "plan":1,
            "active":1,
        }
        */
        // 19. 获取OEM信息
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetOemInfo(byte[] ret_data, int ret_len);

        // 20. 更新OEM信号
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_UpdateOemInfo([MarshalAs(UnmanagedType.LPStr)]string code);

        // 21. 设置Flag标记
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static void BeneABP_SetFlag(int item, int flag);

        // 22. 设备进入固件升级准备模式
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_ReadyToUpgrade([MarshalAs(UnmanagedType.LPStr)]string code);

        // 获取固件版本 Json格式：char ret_str[BENEABP_RET_200_SIZE] BeneABP_GetFirmwarePercent升级完成后，可使用该接口获取新固件版本
        /*
        {
            "pro_ver":"PRO-SIP-V2.2-F1-RC2-R1-L01-G"
        }
        */
        // 23. 获取固件版本
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetFirmwareVer(byte[] path, int path_len);

        // 24. 检查设备是否ready，准备好下一步升级固件操作
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_IsDeviceReady();

        // Json格式: char path_info[BENEABP_FW_PATH_SIZE] 
        /*
        {
            "path":"fw/fw.pace"
        }
        */
        // 25. 下载固件
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_DownloadFirmware(byte[] path,int path_len);

        // Json格式: char ret_info[BENEABP_RET_200_SIZE]
        /*
        {
            "stat":0, 
            "percent":0.6,
            "ack_type":0
        }
        */
        // 26. 查询固件升级百分比
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static int BeneABP_GetFirmwarePercent(byte[] msg, int msg_len);

        // 27. 重启设备
        [DllImport(@"BeneABPDevice.dll", CallingConvention = CallingConvention.Cdecl)] //声明需要引入的dll以及函数（在函数前面加这个声明使其函数变为托管）
        public extern static bool BeneABP_Reboot();


    }
}
