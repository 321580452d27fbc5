/*
 * Holds the side data kept with each spectrum: a list of command strings with free-text history, a
 * single comments string with its report label, and a timestamped history log. Each container is a
 * ParamObject, and UVSpectrum adds one of each to its parameter manager when it is constructed.
 * Every AddHistory overload ends in the ParamObject overload, which appends to one list; the two
 * text overloads first wrap their arguments in a HistoryItem.
 */
using System;
using System.Collections.Generic;
using ParamObj;
using RobsonDefines;
using RobsonUtilities;

namespace SpectrumFileFormat
{
    public class BreadCrumbContainer : ParamObject
    {

        /// <summary>
        /// Initialised so CommandList is not null until a caller assigns null through the setter;
        /// the setter swaps the whole list instance rather than copying entries into the existing
        /// one.
        /// </summary>
        private ListWithEvents<string> m_CommandList = new ListWithEvents<string>();
        [Param]
        public ListWithEvents<string> CommandList { get { return m_CommandList; } set { m_CommandList = value; } }

        private string m_OtherHistoryInfo = "";
        [Param]
        public string OtherHistoryInfo { get { return m_OtherHistoryInfo; } set { m_OtherHistoryInfo = value; } }

    }

    public class CommentContainer : ParamObject
    {

        private string m_Comments = "";
        [Param()]
        [Report()]
        public string Comments { get { return m_Comments; } set { m_Comments = value; } }

        public override string GetReportParamDescription(int index)
        {
            // Only the Comments parameter gets a localised label here; any other index falls
            // through to the base class description.
            if (GetReportParamName(index) == "Comments")
                return Properties.Resources.IDS_Comments;
            return base.GetReportParamDescription(index);
        }

        public override string GetReportParamConfigDescription(int index)
        {
            if (GetReportParamName(index) == "Comments")
                return Properties.Resources.IDS_Comments;
            return base.GetReportParamDescription(index);
        }

    }

    public class HistoryContainer : ParamObject
    {
        
        /// <summary>
        /// Log entries kept in insertion order; Histories returns this same list, so changes made
        /// through it alter the container directly.
        /// </summary>
        [PersistOnly]
        private List<ParamObject> m_Histories = new List<ParamObject>();

        [Access()]
        public string FriendlyName { get { return Properties.Resources.IDS_History; } }
       
        public void AddHistory(ParamObject NewItem)
        {
            // A null item is dropped silently, so this method never adds null to the list.
            if (NewItem == null)
                return;
            m_Histories.Add(NewItem);
        }

        public void AddHistory(DateTime TimeStamp, string Description)
        {
            // This overload records an empty item name.
            HistoryItem NewItem = new HistoryItem(TimeStamp, Description, "");
            AddHistory(NewItem);
        }

        public void AddHistory(DateTime TimeStamp, string Description, string ItemName)
        {
            HistoryItem NewItem = new HistoryItem(TimeStamp, Description, ItemName);
            AddHistory(NewItem);
        }

        
        [Access()]
        public List<ParamObject> Histories { get { return m_Histories; } }



    }

    public interface IHistoryItem
    {

        DateTime TimeStamp { get; }
        string Description { get; }

    }

    public class HistoryItem : ParamObject, IHistoryItem
    {

        /// <summary>
        /// The default constructor leaves this as the local time at which the item was created,
        /// with empty description and item name.
        /// </summary>
        [PersistOnly]
        private DateTime m_TimeStamp = DateTime.Now;
        [PersistOnly]
        private string m_Description = "";
        [PersistOnly]
        private string m_ItemName = "";

        public HistoryItem()
        {
        }

        public HistoryItem(DateTime TimeStamp, string Description, string ItemName)
        {
            m_TimeStamp = TimeStamp;
            m_Description = Description;
            m_ItemName = ItemName;
        }

        public HistoryItem(DateTime TimeStamp, string Description)
        {
            m_TimeStamp = TimeStamp;
            m_Description = Description;
        }

        [Access()]
        public DateTime TimeStamp { get { return m_TimeStamp; } }
        [Access()]
        public string Description { get { return m_Description; } }
        [Access()]
        public string ItemName { get { return m_ItemName; } }

    }


}
