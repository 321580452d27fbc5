// A replacement of the framework that src/ is built on: the base of the objects that src/ stores, with
// change notification, report names, and saving to and loading from XML of the members marked Param
// or PersistOnly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using RobsonDefines;

namespace ParamObj
{
    public class ParamObject
    {
        private string m_ChangeName;

        public bool HasChanged { get; set; }

        /// <summary>
        /// Raised by EndChange with the name given to StartChange.
        /// </summary>
        public event EventHandler<string> ParamChanged;

        protected void StartChange(string name)
        {
            m_ChangeName = name;
        }

        protected void EndChange()
        {
            if (ParamChanged != null)
                ParamChanged(this, m_ChangeName);
        }

        /// <summary>
        /// The name of the index-th member marked Report.
        /// </summary>
        public string GetReportParamName(int index)
        {
            return Members(GetType(), typeof(ReportAttribute))[index].Name;
        }

        public virtual string GetReportParamDescription(int index)
        {
            return GetReportParamName(index);
        }

        public virtual string GetReportParamConfigDescription(int index)
        {
            return GetReportParamName(index);
        }

        public void Save(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("ParamObject"));
            SaveMembers(doc.DocumentElement, this);
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
                doc.Save(writer);
        }

        public void Load(Stream stream)
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(stream);
            LoadMembers(doc.DocumentElement, this);
        }

        /// <summary>
        /// The fields and properties of the type and its base classes, base first, that carry one of
        /// the attributes.
        /// </summary>
        private static List<MemberInfo> Members(Type type, params Type[] attributes)
        {
            List<MemberInfo> members = type.BaseType == null ? new List<MemberInfo>() : Members(type.BaseType, attributes);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MemberInfo member in type.GetMembers(flags))
            {
                if ((member is FieldInfo || member is PropertyInfo) && attributes.Any(a => member.IsDefined(a, false)))
                    members.Add(member);
            }
            return members;
        }

        private static List<MemberInfo> StoredMembers(Type type)
        {
            return Members(type, typeof(ParamAttribute), typeof(PersistOnlyAttribute));
        }

        private static void SaveMembers(XmlElement parent, object obj)
        {
            foreach (MemberInfo member in StoredMembers(obj.GetType()))
            {
                FieldInfo field = member as FieldInfo;
                object value = field != null ? field.GetValue(obj) : ((PropertyInfo)member).GetValue(obj);
                WriteValue(parent, member.Name, value);
            }
        }

        private static void LoadMembers(XmlElement parent, object obj)
        {
            foreach (MemberInfo member in StoredMembers(obj.GetType()))
            {
                XmlElement element = parent[member.Name];
                FieldInfo field = member as FieldInfo;
                if (field != null)
                {
                    field.SetValue(obj, ReadValue(element, field.FieldType, field.GetValue(obj)));
                    continue;
                }
                PropertyInfo property = (PropertyInfo)member;
                object value = ReadValue(element, property.PropertyType, property.CanRead ? property.GetValue(obj) : null);
                if (property.CanWrite)
                    property.SetValue(obj, value);
            }
        }

        /// <summary>
        /// A ParamObject is written with its type, so that it can be made again when it is read.
        /// </summary>
        private static void WriteValue(XmlElement parent, string name, object value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            if (value == null)
                element.SetAttribute("null", "true");
            else if (value is ParamObject)
            {
                element.SetAttribute("type", value.GetType().AssemblyQualifiedName);
                SaveMembers(element, value);
            }
            else if (value is byte[])
                element.InnerText = Convert.ToBase64String((byte[])value);
            else if (value is DateTime)
                element.InnerText = XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            else if (value is IList)
            {
                foreach (object item in (IList)value)
                    WriteValue(element, "Item", item);
            }
            else
                element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A list is cleared and refilled: the existing one where the object has it, else a new one.
        /// </summary>
        private static object ReadValue(XmlElement element, Type type, object existing)
        {
            if (element.HasAttribute("null"))
                return null;
            if (element.HasAttribute("type"))
            {
                object obj = Activator.CreateInstance(Type.GetType(element.GetAttribute("type"), true));
                LoadMembers(element, obj);
                return obj;
            }
            if (type == typeof(byte[]))
                return Convert.FromBase64String(element.InnerText);
            if (type == typeof(DateTime))
                return XmlConvert.ToDateTime(element.InnerText, XmlDateTimeSerializationMode.RoundtripKind);
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)(existing ?? Activator.CreateInstance(type));
                Type itemType = list.GetType().GetInterfaces()
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).GetGenericArguments()[0];
                list.Clear();
                foreach (XmlElement item in element.ChildNodes.OfType<XmlElement>())
                    list.Add(ReadValue(item, itemType, null));
                return list;
            }
            return Convert.ChangeType(element.InnerText, type, CultureInfo.InvariantCulture);
        }
    }
}
