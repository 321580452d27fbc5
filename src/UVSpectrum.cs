/*
 * Defines the UV spectrum data vector: two axes, an ordinate and a wavelength, plus bread crumb,
 * comment and history containers registered at construction. InternalSerializationGuts packs the
 * title, collection time and both axes into one binary buffer exposed as a Base64 string, and
 * reads them back in the same order. SaveVector and LoadVector define each axis's layout and must
 * stay field-for-field in step, since the reader has no markers to resynchronise on. Cloning
 * creates a fresh UVSpectrum and lets CopyTo fill it.
 */
using System;
using System.Collections.Generic;
using RobsonDefines;
using DataVectorInterfaces;
using DataVectorBaseItems;
using System.IO;


namespace SpectrumFileFormat
{
    public class UVSpectrum : BaseDataVectorObject
    {

        public UVSpectrum()
            : base()
        {

            // Set before the index lookups below, which need axes 0 and 1; index 0 is then made
            // the ordinate and index 1 the wavelength.
            base.NumberOfAxes = 2;
            IVectorAxis axis;
            GetAxisByIndex(0, out axis);
            axis.DimensionType = DimensionTypes.DimensionTypeOrdinate;
            GetAxisByIndex(1, out axis);
            axis.DimensionType = DimensionTypes.DimensionTypeWavelength;
            ParamObjects.Add(new BreadCrumbContainer());
            ParamObjects.Add(new CommentContainer());
            ParamObjects.Add(new HistoryContainer());

        }


        public override bool CloneTo(out IDataVector Obj)
        {
            bool iRet = false;
            Obj = new UVSpectrum();

            if (Obj != null)
                iRet = CopyTo(Obj);
            return iRet;
        }

        public override object Clone()
        {
            IDataVector p = null;
            CloneTo(out p);
            return p;
        }

        public override object CreateNewObject()
        {
            return new UVSpectrum();
        }

        protected System.Collections.IList ParamObjects
        {
            get
            {
                // Relies on the parameter manager object also implementing IList; the cast throws
                // otherwise.
                IParamObjectManager paramObjManager;
                ((IParamObjectList)this).GetParamManager(out paramObjManager);
                return (System.Collections.IList)paramObjManager;
            }
        }

        public override string GetReportParamDescription(int index)
        {
            string name = GetReportParamName(index);
            // Title and Time are reported under the sample-ID and collection-time labels; other
            // names defer to the base class.
            if (name == "Title")
                return Properties.Resources.IDS_SampleID;
            if (name == "Time")
                return Properties.Resources.IDS_CollectTime;
            return base.GetReportParamDescription(index);
        }

        public override string GetReportParamConfigDescription(int index)
        {
            string name = GetReportParamName(index);
            if (name == "Title")
                return Properties.Resources.IDS_SampleID;
            if (name == "Time")
                return Properties.Resources.IDS_CollectTime;

            return base.GetReportParamDescription(index);
        }

        [PersistOnly()]
        internal string InternalSerializationGuts
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                BinaryWriter bwrt = new BinaryWriter(ms);
                bwrt.Write(Title);
                // Time is stored as a UTC file time and converted back to local time on load.
                bwrt.Write(Time.ToFileTimeUtc());

                IVectorAxis axis;

                // Axes are looked up by type, not index, so the ordinate block is written before
                // the wavelength block whatever the axis order.
                GetAxisByType(DimensionTypes.DimensionTypeOrdinate, out axis);
                SaveVector(bwrt, axis);

                GetAxisByType(DimensionTypes.DimensionTypeWavelength, out axis);
                SaveVector(bwrt, axis);

                bwrt.Flush();
                return Convert.ToBase64String(ms.GetBuffer());
            }
            set
            {
                // Expects the layout the getter writes: a length-prefixed title, an Int64 file
                // time, then the ordinate and wavelength axis blocks.
                byte[] bytes = Convert.FromBase64String(value);
                MemoryStream ms = new MemoryStream(bytes);
                BinaryReader brdr = new BinaryReader(ms);

                Title = brdr.ReadString();
                Time = DateTime.FromFileTimeUtc(brdr.ReadInt64()).ToLocalTime();

                IVectorAxis axis;

                GetAxisByType(DimensionTypes.DimensionTypeOrdinate, out axis);
                LoadVector(brdr, axis);

                GetAxisByType(DimensionTypes.DimensionTypeWavelength, out axis);
                LoadVector(brdr, axis);
                ms.Close();
            }
        }

        /// <summary>
        /// Per-axis layout: implicit flag, dimension type as Int32, element count, max, min, first,
        /// last, unit, four length-prefixed strings, baseline, populated count, peaks flag,
        /// spacing, ancillary ID count and IDs, ancillary value count and values, then, for
        /// explicit data only, a sample count and the samples.
        /// </summary>
        internal static void SaveVector(BinaryWriter bwrt, IVectorAxis vectorAxis)
        {
            bwrt.Write(vectorAxis.ImplicitData);
            bwrt.Write((Int32)vectorAxis.DimensionType);
            bwrt.Write(vectorAxis.NumElements);
            bwrt.Write(vectorAxis.MaxValue);
            bwrt.Write(vectorAxis.MinValue);
            bwrt.Write(vectorAxis.First);
            bwrt.Write(vectorAxis.Last);
            bwrt.Write(vectorAxis.AxisUnit);
            bwrt.Write(vectorAxis.AxisShortTitle);
            bwrt.Write(vectorAxis.AxisLongTitle);
            bwrt.Write(vectorAxis.AxisUnitTextLong);
            bwrt.Write(vectorAxis.AxisUnitTextShort);
            bwrt.Write(vectorAxis.BaselineValueForAxisType);
            bwrt.Write(vectorAxis.NumPopulatedElements);
            bwrt.Write(vectorAxis.PeaksUp);
            bwrt.Write(vectorAxis.Spacing);
            bwrt.Write(vectorAxis.AncillaryDataID.Count);
            foreach (int i in vectorAxis.AncillaryDataID)
            {
                bwrt.Write(i);
            }

            bwrt.Write(vectorAxis.AncillaryData.Count);
            foreach (double d in vectorAxis.AncillaryData)
            {
                bwrt.Write(d);
            }

            double[] data;
            if (!vectorAxis.ImplicitData)
            {
                vectorAxis.GetData(out data);
                if (data == null)
                {
                    // -1 marks an explicit axis with no array; LoadVector reads it and skips
                    // SetData.
                    bwrt.Write(-1);
                }
                else
                {
                    bwrt.Write(data.Length);
                    for (int i = 0; i < data.Length; i++)
                    {
                        bwrt.Write(data[i]);
                    }
                }
            }
            bwrt.Flush();
        }

        internal static void LoadVector(BinaryReader brdr, IVectorAxis vectorAxis)
        {
            vectorAxis.ImplicitData = brdr.ReadBoolean();
            vectorAxis.DimensionType = (DimensionTypes)brdr.ReadInt32();
            vectorAxis.NumElements = brdr.ReadInt32();
            // Max and min are read only to step past them and are not assigned to the axis; the
            // same holds for baseline and spacing below.
            brdr.ReadDouble();
            brdr.ReadDouble();
            vectorAxis.First = brdr.ReadDouble();
            vectorAxis.Last = brdr.ReadDouble();
            vectorAxis.AxisUnit = brdr.ReadInt32();
            vectorAxis.AxisShortTitle = brdr.ReadString();
            vectorAxis.AxisLongTitle = brdr.ReadString();
            vectorAxis.AxisUnitTextLong = brdr.ReadString();
            vectorAxis.AxisUnitTextShort = brdr.ReadString();
            brdr.ReadDouble();
            vectorAxis.NumPopulatedElements = brdr.ReadInt32();
            vectorAxis.PeaksUp = brdr.ReadBoolean();
            brdr.ReadDouble();
            int iCountOfAncillaryIds = brdr.ReadInt32();
            // Cleared before filling so loaded values replace, rather than add to, whatever the
            // axis held.
            vectorAxis.AncillaryDataID.Clear();
            for (int i = 0; i < iCountOfAncillaryIds; i++)
            {
                vectorAxis.AncillaryDataID.Add(brdr.ReadInt32());
            }

            int iCountOfAncillaryItems = brdr.ReadInt32();
            vectorAxis.AncillaryData.Clear();
            for (int i = 0; i < iCountOfAncillaryItems; i++)
            {
                vectorAxis.AncillaryData.Add(brdr.ReadDouble());
            }
            if (!vectorAxis.ImplicitData)
            {

                int iLen = brdr.ReadInt32();
                if (iLen >= 0)
                {
                    // Rejects counts larger than the remaining bytes allow before allocating: 80
                    // bytes left permits at most 10 doubles, so a count of 11 throws
                    // EndOfStreamException. Non-seekable streams skip this check.
                    if (brdr.BaseStream.CanSeek
                        && iLen > (brdr.BaseStream.Length - brdr.BaseStream.Position) / sizeof(double))
                        throw new EndOfStreamException();
                    double[] data = new double[iLen];
                    for (int i = 0; i < iLen; i++)
                    {
                        data[i] = brdr.ReadDouble();
                    }
                    vectorAxis.SetData(data);
                }

            }

        }

    }

}
