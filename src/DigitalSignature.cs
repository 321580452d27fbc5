/*
 * Carries the signature material and signing records for a spectrum file. DigitalSignature holds a
 * hash and a key string and writes or reads them as two length-prefixed blocks in the same order
 * through BinaryWriter and BinaryReader. DigitalSigDetails records one signing (version, signer,
 * reason, and time as a UTC file time), and DigitalSigHistory keeps an ordered list of them,
 * handing out copies so callers cannot edit stored entries in place. Property setters wrap each
 * change in StartChange, HasChanged and EndChange.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ParamObj;
using System.IO;
using RobsonDefines;

namespace SpectrumFileFormat
{
    public class DigitalSignature : ParamObject
    {
        [PersistOnly]
        private byte[] m_Hashdata;
        [AccessOnly]
        public byte[] Hashdata { get { return m_Hashdata; } set { StartChange("Hashdata"); m_Hashdata = value; HasChanged = true; EndChange(); } }

        [PersistOnly]
        private string m_KeyXML;
        [AccessOnly]
        public string KeyXML { get { return m_KeyXML; } set { StartChange("KeyXML"); m_KeyXML = value; HasChanged = true; EndChange(); } }


        /// <summary>
        /// Assigns the fields directly, so unlike the setters it makes no StartChange or EndChange
        /// call and leaves HasChanged alone. Layout read: uint byte count, hash bytes, uint byte
        /// count, UTF-16 key bytes.
        /// </summary>
        public void fromStream(BinaryReader brdr)
        {
            if (brdr == null)
                return;
            uint i32HashLength = brdr.ReadUInt32();
            m_Hashdata = brdr.ReadBytes(availableLength(brdr, i32HashLength));
            uint i32KeystringLength = brdr.ReadUInt32();
            byte[] utfKeyBytes = brdr.ReadBytes(availableLength(brdr, i32KeystringLength));
            m_KeyXML = System.Text.Encoding.Unicode.GetString(utfKeyBytes);

        }

        /// <summary>
        /// Clamps a declared length to what a seekable stream still holds, so a corrupt count
        /// cannot ask for more than is there. Example: a declared 100 with 40 bytes left returns
        /// 40. Non-seekable streams get the declared length unchanged.
        /// </summary>
        private static int availableLength(BinaryReader brdr, uint length)
        {
            if (brdr.BaseStream.CanSeek)
            {
                long remaining = brdr.BaseStream.Length - brdr.BaseStream.Position;
                if (remaining < 0)
                    remaining = 0;
                if (length > remaining)
                    return (int)Math.Min(remaining, int.MaxValue);
            }
            return (int)length;
        }


        public void toStream(BinaryWriter bwrt)
        {
            if (bwrt == null)
                return;

            uint i32HashLength = (uint)m_Hashdata.Length;
            bwrt.Write(i32HashLength);
            bwrt.Write(m_Hashdata);
            // The prefix written next is a byte count, not a character count: a two-character key
            // gives 4 bytes in UTF-16.
            byte[] utfKeyBytes = System.Text.Encoding.Unicode.GetBytes(m_KeyXML);
            uint i32KeystringLength = (uint)utfKeyBytes.Length;
            bwrt.Write(i32KeystringLength);
            bwrt.Write(utfKeyBytes);
        }

    }

    public class DigitalSigDetails : ParamObject
    {
        public DigitalSigDetails()
        {
            m_Version = 1000;
            m_SignersName = "";
            m_Reason = "";
            // A zero file time means no signing time has been set; the time properties then report
            // the file-time epoch.
            m_FileTimeUtcOfSign = 0;
        }
        public DigitalSigDetails(DigitalSigDetails src)
        {
            m_Version = src.Version;
            m_SignersName = src.SignersName;
            m_Reason = src.Reason;
            m_FileTimeUtcOfSign = src.m_FileTimeUtcOfSign;
        }
        [PersistOnly]
        private UInt32 m_Version;
        [AccessOnly]
        public UInt32 Version { get { return m_Version; } set { StartChange("Version"); m_Version = value; HasChanged = true; EndChange(); } }

        [PersistOnly]
        private string m_SignersName;
        [AccessOnly]
        public string SignersName { get { return m_SignersName; } set { StartChange("SignersName"); m_SignersName = value; HasChanged = true; EndChange(); } }

        [PersistOnly]
        private string m_Reason;
        [AccessOnly]
        public string Reason { get { return m_Reason; } set { StartChange("Reason"); m_Reason = value; HasChanged = true; EndChange(); } }

        [PersistOnly]
        private long m_FileTimeUtcOfSign;
        [AccessOnly]
        public DateTime TimeOfSignLocal { get 
            {
                return DateTime.FromFileTimeUtc(m_FileTimeUtcOfSign).ToLocalTime();
            }
        }
        [AccessOnly]
        public DateTime TimeOfSignUtc { get 
            {
                return DateTime.FromFileTimeUtc(m_FileTimeUtcOfSign);
            }
        }

        public void SetTimeNow()
        {
            StartChange("TimeOfSignUtc");
            DateTime dtNow = DateTime.UtcNow;
            // Stored as a 64-bit UTC file time; TimeOfSignUtc and TimeOfSignLocal convert it back
            // on each read.
            m_FileTimeUtcOfSign = dtNow.ToFileTimeUtc();
            HasChanged = true;
            EndChange();
        }

    }




    public class DigitalSigHistory : ParamObject
    {
        public DigitalSigHistory()
        {

        }

        public DigitalSigHistory(DigitalSigHistory src)
        {
            // Deep copy: every entry is duplicated through the DigitalSigDetails copy constructor,
            // so the two histories share no entries.
            m_RecordOfSignatures = copyList(src.m_RecordOfSignatures);
        }

        public DigitalSigHistory(DigitalSigDetails initialItem)
        {
            // Stores the given instance itself, not a copy.
            m_RecordOfSignatures.Add(initialItem);
        }

        [PersistOnly]
        private List<DigitalSigDetails> m_RecordOfSignatures = new List<DigitalSigDetails>();
        /// <summary>
        /// Each read builds a fresh list of copies, so adding to or editing the returned list does
        /// not change the history; AddSignatureDetails is the method here that appends to it.
        /// </summary>
        [AccessOnly]
        public List<DigitalSigDetails> RecordOfSignatures { get { return copyList(m_RecordOfSignatures); } }

        [AccessOnly]
        public DigitalSigDetails MostRecentDetails
        {
            get
            {
                DigitalSigDetails outItem = null;
                if(m_RecordOfSignatures != null
                    && m_RecordOfSignatures.Count > 0)
                {
                    // Entries are only appended, so the last one is the most recent; a copy of it
                    // is returned, and null when the list is empty.
                    outItem = m_RecordOfSignatures[m_RecordOfSignatures.Count - 1];
                    outItem = new DigitalSigDetails(outItem);
                }
                return outItem;
            }
        }

        private List<DigitalSigDetails> copyList(List<DigitalSigDetails> src)
        {
            List<DigitalSigDetails> destList = new List<DigitalSigDetails>();
            foreach( DigitalSigDetails entry in src )
            {
                DigitalSigDetails aNewEntry = new DigitalSigDetails(entry);
                destList.Add(aNewEntry);
            }
            return destList;
        }

        public void AddSignatureDetails(DigitalSigDetails details)
        {
            StartChange("SignatureHistory");
            // Appends the caller's object as is, so later edits to that object show in the stored
            // history.
            m_RecordOfSignatures.Add(details);
            HasChanged = true;
            EndChange();
        }
    }

}
