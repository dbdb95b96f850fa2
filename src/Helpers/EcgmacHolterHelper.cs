/*
 * Declares the constants and native entry points of HolterInterface.dll for a Holter ECG recorder:
 * filter codes for the read call, result codes, and a patient-info XML layout. Both imported
 * functions take full file paths as Unicode strings, use the cdecl calling convention and return
 * plain ints.
 */
using System;
using System.Runtime.InteropServices;


namespace LiveCapture.Helpers
{
    public class EcgmacHolterHelper
    {
        /// <summary>
        /// Values for the three filter arguments of HolterReadDataDialog, grouped by prefix into
        /// notch, low-pass and high-pass, each group with its own CLOSE value.
        /// </summary>
        public const int FILTER_NOTCH_50HZ = 0x00;
        public const int FILTER_NOTCH_60HZ = 0x01;
        public const int FILTER_NOTCH_CLOSE = 0x02;
        public const int FILTER_LP_20HZ = 0x03;
        public const int FILTER_LP_30HZ = 0x05;
        public const int FILTER_LP_40HZ = 0x07;
        public const int FILTER_LP_CLOSE = 0x0C;
        public const int FILTER_HP_067HZ = 0x12;
        public const int FILTER_HP_CLOSE = 0x13;

        /// <summary>
        /// Names for int results 0 to 5.
        /// </summary>
        public const int HOLTER_SUCCESS = 0;
        public const int HOLTER_FAILED = 1;
        public const int HOLTER_STOP = 2;
        public const int HOLTER_CANCEL = 3;
        public const int HOLTER_NO_DEVICE = 4;
        public const int HOLTER_INFO_FAILED = 5;

        /// <summary>
        /// XML layout for the patient file whose path both imported functions take. Its Patient
        /// element holds name, gender, ID, age, note, recording time and length, and seven option
        /// strings.
        /// </summary>
        public static String HOLTER_PATIENT_INFO_XML = @"
        <Holter>
            <Patient>
                <Name>John Sample</Name>
                <Gender>Male</Gender>
                <ID>4cfbc032-19d6-4f27-a7d0-05c2c9dfb286</ID>
                <Age>28</Age>
                <Note></Note>
                <record_time>1900-01-01 12:00:00</record_time>
                <record_len></record_len>
                <OptionString1></OptionString1>
                <OptionString2></OptionString2>
                <OptionString3></OptionString3>
                <OptionString4></OptionString4>
                <OptionString5></OptionString5>
                <OptionString6></OptionString6>
                <OptionString7></OptionString7>
            </Patient>
        </Holter>";

        [DllImport("HolterInterface.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HolterReadDataDialog(string strNhdFileFullPath, string strPatientInfoXmlFullPath, int nHPFilter, int nLPFilter, int nNotchFilter);

        [DllImport("HolterInterface.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HolterInitDialog(string strPatientInfoXmlFullPath);
    }
}
