/*
 * Wraps one section of the file as an opaque byte block tagged with a section ID, a sub-type and
 * group fields; the default constructor uses section ID 1. SectionLength is computed from the data
 * rather than stored.
 */
using System;
using ParamObj;
using RobsonDefines;

namespace SpectrumFileFormat
{
    public class GenericContainer : ParamObject
    {

        public GenericContainer()
        {
            m_SectionID = 1;
        }

        public GenericContainer(int SectionID)
        {
            m_SectionID = SectionID;
        }

        private int m_SectionID;
        [Param()]
        public int SectionID { get { return m_SectionID; } set { m_SectionID = value; } }

        [Param]
        public Int64 SectionLength
        {
            // Returns 0 for null or empty data, otherwise the array length; the setter does
            // nothing, so any value assigned to it is discarded.
            get
            {
                if (m_SectionData == null)
                    return 0;
                if (m_SectionData.Length <= 0)
                    return 0;
                return m_SectionData.Length;
            }
            set
            {
            }
        }

        private int m_SectionSubType;
        [Param()]
        public int SectionSubType { get { return m_SectionSubType; } set { m_SectionSubType = value; } }

        private int m_GroupIndex;
        [Param]
        public int GroupIndex { get { return m_GroupIndex; } set { m_GroupIndex = value; } }

        private int m_GroupID;
        [Param()]
        public int GroupID { get { return m_GroupID; } set { m_GroupID = value; } }

        private byte[] m_SectionData;
        [Param()]
        public byte[] SectionData { get { return m_SectionData; } set { m_SectionData = value; } }

    }
    
}
