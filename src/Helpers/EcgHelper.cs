/*
 * Decodes raw two-byte ECG samples into scaled values on a background task, centres a channel on
 * zero by subtracting its mean, and builds a recording ID. The ID is made from the first processor
 * ID reported by WMI, the recording timestamp and the patient ID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Management;

namespace LiveCapture.Helpers
{
    public static class EcgHelper
    {
        public static async Task<List<double>> CalculateEcgLongDataAsync(byte[] data)
        {
            Logger.Info("Enter");
            return await Task.Run(() =>
               {
                   List<double> channelOne = new List<double>();
                   // Decoding stops once 750000 samples are kept, and any later bytes are ignored.
                   int recordSize = 750000;
                   byte first, second;
                   double channelOneValue;

                   // The bound of Length - 1 ensures each pair has a second byte, so an odd
                   // trailing byte is never read.
                   for (int i = 0; i < data.Length - 1;)
                   {
                       first = data[i++]; // get 8 bits first byte of value
                       second = data[i++]; // get 8 bits second byte of value
                       // Pairs whose top nibble is not zero are skipped, but both of their bytes
                       // are still consumed, so the pairing stays aligned.
                       if (first >> 4 == 0) // chek if 1-4 bits (ChanelNumber) = 0 i.e ECG sygnal 
                       {
                           // For example, first 0x0A and second 0x3C give 0xA00 | 0x3C = 2620, and
                           // 2620 times 0.00365 is about 9.563.
                           channelOneValue = (((first << 8) & 0xF00) | second);  // channelOne = first 4 bits first byte + 8 bits second byte
                           channelOne.Add(channelOneValue * 0.00365f); // normalize of value 
                           if (channelOne.Count >= recordSize)
                               break;
                       }
                   }

                   return channelOne;
               });

        }

        public static void NormalizeMillivolts(List<double> channel)
        {
            Logger.Info("Enter");
            double avgMillivolts = 0;
            for (int i = 0; i < channel.Count; i++)
            {
                avgMillivolts = avgMillivolts + channel[i];
            }

            // On an empty list the average is 0/0, which is NaN, but the loop below then changes
            // nothing.
            avgMillivolts = avgMillivolts / channel.Count();

            for (int i = 0; i < channel.Count; i++)
            {
                channel[i] = channel[i] - avgMillivolts; // MILIVOLT NORMALIZATION
            }
        }

        public static string GenerateUniqueEcgId(DateTime recordingDateTime, string patientId)
        {
            Logger.Info("Enter");
            string processorId = string.Empty;
            ManagementClass mcProc = new ManagementClass("win32_processor");
            // Only the first instance is read; with no instances the ID begins with a bare "-".
            foreach (ManagementObject mo in mcProc.GetInstances().OfType<ManagementObject>())
            {
                if (string.IsNullOrEmpty(processorId))
                {
                    processorId = mo.Properties["processorID"].Value.ToString();
                    break;
                }
            }

            // For example: "<processorId>-2020-01-02T03:04:05.678-P1", with the time formatted to
            // milliseconds.
            return string.Format("{0}-{1}-{2}",
                processorId,
                recordingDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fff"),
                patientId);
        }
    }
}
