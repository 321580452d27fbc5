// A replacement of the framework that src/ is built on: the interfaces of a data vector, its axes and
// the param objects attached to it.
using System.Collections;
using System.Collections.Generic;
using RobsonDefines;

namespace DataVectorInterfaces
{
    public interface IVectorAxis
    {
        bool ImplicitData { get; set; }
        DimensionTypes DimensionType { get; set; }
        int NumElements { get; set; }
        double MaxValue { get; }
        double MinValue { get; }
        double First { get; set; }
        double Last { get; set; }
        int AxisUnit { get; set; }
        string AxisShortTitle { get; set; }
        string AxisLongTitle { get; set; }
        string AxisUnitTextLong { get; set; }
        string AxisUnitTextShort { get; set; }
        double BaselineValueForAxisType { get; }
        int NumPopulatedElements { get; set; }
        bool PeaksUp { get; set; }
        double Spacing { get; }
        List<int> AncillaryDataID { get; }
        List<double> AncillaryData { get; }
        void GetData(out double[] data);
        void SetData(double[] data);
    }

    public interface IDataVector
    {
    }

    /// <summary>
    /// The list of param objects attached to a data vector.
    /// </summary>
    public interface IParamObjectManager : IList
    {
    }

    public interface IParamObjectList
    {
        void GetParamManager(out IParamObjectManager manager);
    }
}
