// Stand-in for the Philips Respironics therapy parsing library (a library of another product, not served by any
// registry): only what this project calls. It decodes a simple byte format of its own:
//
//   All integers little-endian. string = as BinaryWriter.Write(string) writes it (7-bit encoded byte length, UTF-8).
//   magic                 4 bytes, ASCII "PTD1"
//   serial number         string
//   model number          string
//   firmware version      string
//   modem Encore id       string (empty = none)
//   download interaction  int32
//   session count         int32 (>= 0), then per session:
//       start time        int64, DateTime ticks, UTC
//       duration minutes  int32
//   waveform block count  int32 (>= 0), then per block:
//       session index     int32 (0 .. session count - 1)
//       sample count      int32 (>= 0)
//       samples           int16 each
//   nothing may follow the last block.
//
// A raw download (any type but PTD) leaves its waveform blocks pending in PatientTherapyDeviceData.PendingWaveforms
// until IntegrateWaveformDataIntoPTDSessions moves them into their sessions; a stored PTD is decoded with its
// waveforms already in place. Bad magic, truncated or trailing data and out-of-range counts throw InvalidDataException.
using System;
using System.IO;
using System.Text;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;

namespace Philips.Respironics.TherapyParsing.Main
{
    /// <summary>
    /// Converts downloaded therapy data bytes into a PatientTherapyDeviceData.
    /// </summary>
    public static class TherapyDataConversion
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("PTD1");

        /// <summary>
        /// Decodes the byte format described at the top of this file.
        /// </summary>
        public static PatientTherapyDeviceData ConvertByteArrayToPTD(byte[] data, StoredTherapyDataTypes type)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            PatientTherapyDeviceData ptd = new PatientTherapyDeviceData();
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(data, false), Encoding.UTF8))
                {
                    byte[] magic = reader.ReadBytes(Magic.Length);
                    if (magic.Length != Magic.Length || Encoding.ASCII.GetString(magic) != "PTD1")
                    {
                        throw new InvalidDataException("Therapy data does not start with PTD1.");
                    }

                    ptd.SerialNumber = reader.ReadString();
                    ptd.ModelNumber = reader.ReadString();
                    ptd.DeviceFirmwareVersion = reader.ReadString();
                    string modemEncoreId = reader.ReadString();
                    ptd.ModemEncoreID = modemEncoreId.Length == 0 ? null : modemEncoreId;
                    ptd.DownloadInteractionID = reader.ReadInt32();

                    int sessionCount = ReadCount(reader, 12);
                    for (int i = 0; i < sessionCount; i++)
                    {
                        TherapySession session = new TherapySession();
                        session.StartTime = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                        session.DurationMinutes = reader.ReadInt32();
                        ptd.Sessions.Add(session);
                    }

                    int blockCount = ReadCount(reader, 8);
                    for (int i = 0; i < blockCount; i++)
                    {
                        WaveformData block = new WaveformData();
                        block.SessionIndex = reader.ReadInt32();
                        if (block.SessionIndex < 0 || block.SessionIndex >= sessionCount)
                        {
                            throw new InvalidDataException("Waveform block refers to session " + block.SessionIndex + " of " + sessionCount + ".");
                        }

                        int sampleCount = ReadCount(reader, 2);
                        for (int s = 0; s < sampleCount; s++)
                        {
                            block.Samples.Add(reader.ReadInt16());
                        }

                        ptd.PendingWaveforms.Add(block);
                    }

                    if (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        throw new InvalidDataException("Unexpected data after the last waveform block.");
                    }
                }
            }
            catch (EndOfStreamException ex)
            {
                throw new InvalidDataException("Therapy data is truncated.", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // A start time outside the DateTime range.
                throw new InvalidDataException("Therapy data holds an invalid session start time.", ex);
            }

            if (type == StoredTherapyDataTypes.PTD)
            {
                IntegrateWaveformDataIntoPTDSessions(ptd);
            }

            return ptd;
        }

        /// <summary>
        /// Appends each pending waveform block to the samples of its session and empties the pending list.
        /// </summary>
        public static void IntegrateWaveformDataIntoPTDSessions(PatientTherapyDeviceData ptd)
        {
            if (ptd == null)
            {
                throw new ArgumentNullException("ptd");
            }

            foreach (WaveformData block in ptd.PendingWaveforms)
            {
                if (block.SessionIndex < 0 || block.SessionIndex >= ptd.Sessions.Count)
                {
                    throw new InvalidDataException("Waveform block refers to session " + block.SessionIndex + " of " + ptd.Sessions.Count + ".");
                }

                ptd.Sessions[block.SessionIndex].Waveform.AddRange(block.Samples);
            }

            ptd.PendingWaveforms.Clear();
        }

        private static int ReadCount(BinaryReader reader, int minBytesPerItem)
        {
            int count = reader.ReadInt32();
            long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            if (count < 0 || (long)count * minBytesPerItem > remaining)
            {
                throw new InvalidDataException("Therapy data holds an invalid count: " + count + ".");
            }

            return count;
        }
    }
}
