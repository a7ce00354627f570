/*
 * Runs MapTDD end to end on synthetic therapy bytes. TherapyBytes writes a small binary image, and
 * Download wraps it in a DownloadDT that carries device identity fields. Each test assigns that to
 * DownloadInteractionContainer, calls Execute and reads TherapyDeviceData. The tests contrast the
 * EncoreRaw type, whose mapped device fields come from the DownloadDT, with the PTD type, whose
 * serial comes from the bytes, and show which malformed inputs raise which exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Encore.BulkImport;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.Exception;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;
using Xunit;

namespace Encore.Tests
{
    /// <summary>
    /// Map downloaded therapy device data.
    /// </summary>
    public class MapTDDTests
    {
        /// <summary>
        /// Writes the image in a fixed order that the reader has to follow. First comes the "PTD1"
        /// marker as four raw ASCII bytes with no length prefix, then four length-prefixed strings,
        /// two ints, one (ticks, int) pair per session, and a 1 or 0 flag. When there are sessions,
        /// a further block follows whose count 3 matches the three shorts; the first test reads
        /// those back as session 0's waveform.
        /// </summary>
        private static byte[] TherapyBytes(int sessionCount)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(Encoding.ASCII.GetBytes("PTD1"));
                writer.Write("raw-serial");
                writer.Write("raw-model");
                writer.Write("0.1");
                writer.Write("modem-7");
                writer.Write(77);
                writer.Write(sessionCount);
                for (int i = 0; i < sessionCount; i++)
                {
                    // Session i falls on UTC midnight i+1 days before today, so two sessions are
                    // dated yesterday and the day before.
                    writer.Write(DateTime.UtcNow.Date.AddDays(-1 - i).Ticks);
                    writer.Write(420);
                }
                // With no sessions the flag is 0 and the block is skipped. The refusal test uses
                // this shape and expects EncoreNetException.
                writer.Write(sessionCount > 0 ? 1 : 0);
                if (sessionCount > 0)
                {
                    writer.Write(0);
                    writer.Write(3);
                    writer.Write((short)10);
                    writer.Write((short)20);
                    writer.Write((short)30);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The serial, model and firmware here differ from the "raw-" strings in the bytes, so a
        /// test can tell which source a mapped field came from. TransportSource is set to Modem.
        /// </summary>
        private static DownloadDT Download(byte[] therapyData, StoredTherapyDataTypes type)
        {
            DownloadDT download = new DownloadDT();
            download.TherapyData = therapyData;
            download.SerialzedType = type;
            download.Version = 1;
            download.TransportSource = TransportTypes.Modem;
            download.DeviceSerial = "P123456789";
            download.DeviceModel = "DS560";
            download.DeviceFirmwareVersion = "2.4";
            download.Channels = new List<ChannelSet> { new ChannelSet { Name = "Pressure" } };
            return download;
        }

        [Fact]
        public void ExecutePatchesTheDeviceIntoTheTherapyData()
        {
            MapTDD mapper = new MapTDD();
            mapper.DownloadInteractionContainer = Download(TherapyBytes(2), StoredTherapyDataTypes.EncoreRaw);

            // Execute takes its input from DownloadInteractionContainer and exposes the result on
            // TherapyDeviceData.
            mapper.Execute();

            PatientTherapyDeviceData data = mapper.TherapyDeviceData;
            // For EncoreRaw the device fields come from the DownloadDT rather than the bytes.
            // ModemEncoreID is null, and the transport reads Email although the download says
            // Modem.
            Assert.Equal("P123456789", data.SerialNumber);
            Assert.Equal("DS560", data.ModelNumber);
            Assert.Equal("2.4", data.DeviceFirmwareVersion);
            Assert.Null(data.ModemEncoreID);
            Assert.Equal(TransportTypes.Email, data.TransportSource);
            // The single channel set from the download and both sessions from the bytes appear
            // together in the result.
            Assert.Equal("Pressure", Assert.Single(data.ChannelSets).Name);
            Assert.Equal(2, data.Sessions.Count);
            Assert.Equal(new short[] { 10, 20, 30 }, data.Sessions[0].Waveform);
        }

        [Fact]
        public void ExecuteReadsStoredPTDWithItsOwnDevice()
        {
            MapTDD mapper = new MapTDD();
            mapper.DownloadInteractionContainer = Download(TherapyBytes(1), StoredTherapyDataTypes.PTD);

            mapper.Execute();

            // For PTD the serial is the one written into the bytes, not the DownloadDT's.
            Assert.Equal("raw-serial", mapper.TherapyDeviceData.SerialNumber);
            Assert.Equal(TransportTypes.Email, mapper.TherapyDeviceData.TransportSource);
        }

        [Fact]
        public void ExecuteRefusesInvalidTherapyData()
        {
            // Sets the thread principal to an EncoreIdentity built from "tdd" and 17 before the
            // failing runs; the other tests in this file do not set it.
            Thread.CurrentPrincipal = new System.Security.Principal.GenericPrincipal(new EncoreIdentity("tdd", 17), new string[0]);
            MapTDD mapper = new MapTDD();
            mapper.DownloadInteractionContainer = Download(TherapyBytes(0), StoredTherapyDataTypes.EncoreRaw);

            // Well-formed bytes with zero sessions raise EncoreNetException.
            Assert.Throws<EncoreNetException>(() => mapper.Execute());

            // The same mapper is reused with three bytes, fewer than the four-byte marker, and
            // this raises InvalidDataException instead.
            mapper.DownloadInteractionContainer = Download(new byte[] { 1, 2, 3 }, StoredTherapyDataTypes.EncoreRaw);
            Assert.Throws<InvalidDataException>(() => mapper.Execute());
        }
    }
}
