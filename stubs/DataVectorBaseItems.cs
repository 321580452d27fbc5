// A replacement of the framework that src/ is built on: a vector axis and the base data vector, which
// holds the axes, a title, a time and the param objects attached to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataVectorInterfaces;
using ParamObj;
using RobsonDefines;

namespace DataVectorBaseItems
{
    /// <summary>
    /// An implicit axis holds no array: its values are First + i * Spacing. MaxValue, MinValue and
    /// Spacing are derived from the data.
    /// </summary>
    public class VectorAxis : IVectorAxis
    {
        private double[] m_Data;

        private bool m_ImplicitData;
        public bool ImplicitData
        {
            get { return m_ImplicitData; }
            set { m_ImplicitData = value; if (value) m_Data = null; }
        }

        public DimensionTypes DimensionType { get; set; }
        public int NumElements { get; set; }
        public double First { get; set; }
        public double Last { get; set; }
        public int AxisUnit { get; set; }
        public string AxisShortTitle { get; set; } = "";
        public string AxisLongTitle { get; set; } = "";
        public string AxisUnitTextLong { get; set; } = "";
        public string AxisUnitTextShort { get; set; } = "";
        public int NumPopulatedElements { get; set; }
        public bool PeaksUp { get; set; }
        public List<int> AncillaryDataID { get; } = new List<int>();
        public List<double> AncillaryData { get; } = new List<double>();

        public double BaselineValueForAxisType { get { return 0; } }

        public double Spacing { get { return (Last - First) / (NumElements - 1); } }

        /// <summary>
        /// The largest value: of First and Last on an implicit axis, of the data otherwise (0 when
        /// there is none).
        /// </summary>
        public double MaxValue
        {
            get { return ImplicitData ? Math.Max(First, Last) : (HasData ? m_Data.Max() : 0); }
        }

        public double MinValue
        {
            get { return ImplicitData ? Math.Min(First, Last) : (HasData ? m_Data.Min() : 0); }
        }

        private bool HasData { get { return m_Data != null && m_Data.Length > 0; } }

        public void GetData(out double[] data)
        {
            if (!ImplicitData)
            {
                data = m_Data;
                return;
            }
            data = new double[NumElements];
            for (int i = 0; i < NumElements; i++)
                data[i] = First + i * Spacing;
        }

        public void SetData(double[] data)
        {
            m_Data = data;
            NumElements = data == null ? 0 : data.Length;
        }
    }

    internal class ParamObjectManager : List<ParamObject>, IParamObjectManager
    {
    }

    public class BaseDataVectorObject : ParamObject, IDataVector, IParamObjectList
    {
        private List<IVectorAxis> m_Axes = new List<IVectorAxis>();

        [PersistOnly]
        private ParamObjectManager m_ParamObjects = new ParamObjectManager();

        private string m_Title = "";
        [Report]
        public string Title { get { return m_Title; } set { m_Title = value; } }

        private DateTime m_Time = DateTime.Now;
        [Report]
        public DateTime Time { get { return m_Time; } set { m_Time = value; } }

        /// <summary>
        /// Setting it makes that many new axes.
        /// </summary>
        public int NumberOfAxes
        {
            get { return m_Axes.Count; }
            set
            {
                m_Axes.Clear();
                for (int i = 0; i < value; i++)
                    m_Axes.Add(new VectorAxis());
            }
        }

        public void GetAxisByIndex(int index, out IVectorAxis axis)
        {
            axis = m_Axes[index];
        }

        public void GetAxisByType(DimensionTypes type, out IVectorAxis axis)
        {
            axis = m_Axes.Find(a => a.DimensionType == type);
        }

        void IParamObjectList.GetParamManager(out IParamObjectManager manager)
        {
            manager = m_ParamObjects;
        }

        /// <summary>
        /// Fills the target with this object's values by saving to memory and loading into it.
        /// </summary>
        public bool CopyTo(IDataVector target)
        {
            MemoryStream ms = new MemoryStream();
            Save(ms);
            ms.Position = 0;
            ((ParamObject)target).Load(ms);
            return true;
        }

        public virtual bool CloneTo(out IDataVector Obj)
        {
            Obj = (IDataVector)CreateNewObject();
            return CopyTo(Obj);
        }

        public virtual object Clone()
        {
            IDataVector p;
            CloneTo(out p);
            return p;
        }

        public virtual object CreateNewObject()
        {
            return new BaseDataVectorObject();
        }
    }
}
