/*
 * Builds the multicaster configuration XML for a system and protocol by appending senders and
 * receivers elements to a caller-supplied element. The procedure returns three result sets in
 * order: interface addresses per system group multicast group key, then receiver rows, then sender
 * rows. checkResult builds one element per group code and attaches the comma-joined interface
 * addresses for its key. It drops groups that are repeated or have no addresses and writes
 * explanatory XML comments instead. The output is written into the XML, and the returned value is
 * null.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml;
using QUAREVIA.Framework.Core.MulticasterContract;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  internal class DBGetMulticasterConfiguration : DBCursorStoredProcedure
  {
    private const string COLUMN_IP_ADDRESS = "IPAddress";
    private const string COLUMN_MULTICAST_GROUP = "MulticastGroupCd";
    private const string COLUMN_MULTICAST_GROUP_TYPE = "MulticastGroupType";
    private const string COLUMN_MULTICAST_PORT = "MulticastPortNumber";
    private const string COLUMN_MULTICAST_IP_ADDRESS = "MulticastIPAddress";
    private const string COLUMN_MULTICAST_GROUP_PAYLOAD_EXPECTED = "PayloadExpected";
    private const string COLUMN_MULTICAST_GROUP_EXPECTED_PAYLOAD_DATA_TYPE = "ExpectedPayloadDataType";
    private const string COLUMN_TIME_CONSOLIDATION_LIMIT = "TimeConsolidationLimit";
    private const string COLUMN_SIZE_CONSOLIDATION_LIMIT = "SizeConsolidationLimit";
    private const string COLUMN_MULTICAST_TIME_TO_LIVE = "MulticastTimeToLive";
    private const string COLUMN_BUFFER_SIZE = "BufferSize";
    private const string COLUMN_SYSTEM_GROUP_MULTICAST_GROUP_KEY = "SystemGroupMulticastGroupKey";
    /// <summary>
    /// Set by getParameters and read by checkResult and the row readers, so getParameters must run
    /// first on the same instance.
    /// </summary>
    private DBGetMulticasterConfiguration.Input _input;
    /// <summary>
    /// When true, both senders and receivers get a group-type attribute.
    /// </summary>
    private readonly bool _addGroupType;

        internal class Input
        {
            public int SystemKey;
            public ConnectionProtocolType ProtocolTypeCd;
            /// <summary>
            /// The output target: nodes are created through its owner document and appended to it.
            /// </summary>
            public XmlElement ConfigurationElement;
        }

        public DBGetMulticasterConfiguration(IDataAccess dataAccess, bool addGroupType)
      : base(dataAccess)
    {
      this._addGroupType = addGroupType;
    }

    protected override string cmdName
    {
      get
      {
        return "dbo.PRV_GetMulticasterConfiguration_1x78";
      }
    }

    protected override SqlParameter[] getParameters(object inputData)
    {
      this._input = (DBGetMulticasterConfiguration.Input) inputData;
      SqlParameter sqlParameter1 = new SqlParameter("@SystemKey", SqlDbType.Int);
      sqlParameter1.Value = this._input.SystemKey;
      SqlParameter sqlParameter2 = new SqlParameter("@Protocol", SqlDbType.Int);
      sqlParameter2.Value = this._input.ProtocolTypeCd;
      return new SqlParameter[2]
      {
        sqlParameter1,
        sqlParameter2
      };
    }

    protected override object checkResult(IDataReader reader)
    {
      // Every element and comment is created through this document so that it can be appended to
      // ConfigurationElement.
      XmlDocument xmlDocument = this._input.ConfigurationElement.OwnerDocument;
      // This source comment is appended before anything else, so it precedes every later comment
      // and element.
      DBGetMulticasterConfiguration.appendComment(string.Format("source: Multicast tables"), this._input.ConfigurationElement);
      XmlElement element1 = xmlDocument.CreateElement("senders", MulticasterConstants.NamespaceUri);
      XmlElement element2 = xmlDocument.CreateElement("receivers", MulticasterConstants.NamespaceUri);
      // The first result set is read fully here before NextResult moves on, and the lookup it
      // builds is shared by both row readers.
      DBGetMulticasterConfiguration.InterfaceAddressCollector interfaces = DBGetMulticasterConfiguration.readInterfaceAddresses(reader);
      if (reader.NextResult())
      {
        // The SortedList is keyed by group code, so receivers come out in string order of the
        // code; for example, "10" sorts before "9".
        SortedList<string, XmlElement> sortedList = new SortedList<string, XmlElement>();
        while (reader.Read())
          this.readReceiver(reader, xmlDocument, sortedList, interfaces);
        foreach (XmlElement xmlElement in sortedList.Values)
        {
          // Null values mark group codes that appeared more than once and are skipped.
          if (xmlElement != null)
            element2.AppendChild(xmlElement);
        }
      }
      if (reader.NextResult())
      {
        SortedList<string, XmlElement> sortedList = new SortedList<string, XmlElement>();
        while (reader.Read())
          this.readSender(reader, xmlDocument, sortedList, interfaces);
        foreach (XmlElement xmlElement in sortedList.Values)
        {
          if (xmlElement != null)
            element1.AppendChild(xmlElement);
        }
      }
      // Each container is attached only when it has children. Senders are attached before
      // receivers, although receivers are read first.
      if (element1.ChildNodes.Count > 0)
        this._input.ConfigurationElement.AppendChild(element1);
      if (element2.ChildNodes.Count > 0)
        this._input.ConfigurationElement.AppendChild(element2);
      // The caller finds the result in ConfigurationElement, not in the return value.
      return null;
    }

    private static void addAttribute(string attributeName, string attributeValue, XmlElement xmlElement)
    {
      XmlAttribute xmlAttribute = xmlElement.OwnerDocument.CreateAttribute(attributeName);
      xmlAttribute.Value = attributeValue;
      xmlElement.Attributes.Append(xmlAttribute);
    }

    private static void appendComment(string commentText, XmlNode node)
    {
      XmlComment xmlComment = node.OwnerDocument.CreateComment(commentText);
      node.AppendChild(xmlComment);
    }

    private static DBGetMulticasterConfiguration.InterfaceAddressCollector readInterfaceAddresses(IDataReader reader)
    {
      DBGetMulticasterConfiguration.InterfaceAddressCollector addressCollector = new DBGetMulticasterConfiguration.InterfaceAddressCollector();
      while (reader.Read())
      {
        // The key is unboxed as int, so a NULL key throws. The collector keeps one entry for each
        // distinct key and address pair.
        int sysGroupMcKey = (int) reader["SystemGroupMulticastGroupKey"];
        string address = reader["IPAddress"].ToString();
        addressCollector.Add(sysGroupMcKey, address);
      }
      return addressCollector;
    }

    /// <summary>
    /// When the group has no addresses, appends an XML comment naming the group and system and
    /// returns false, which tells the caller to drop the element.
    /// </summary>
    private bool setInterfaceAddressesAttribute(XmlElement configNode, string interfaces, string mcGroup)
    {
      if (interfaces == null)
      {
        DBGetMulticasterConfiguration.appendComment(string.Format("No valid cards for multicast group {0} for service {1}", mcGroup, this._input.SystemKey), this._input.ConfigurationElement);
        return false;
      }
      DBGetMulticasterConfiguration.addAttribute("interface-addresses", interfaces, configNode);
      return true;
    }

    private void readSender(IDataReader reader, XmlDocument document, SortedList<string, XmlElement> senders, DBGetMulticasterConfiguration.InterfaceAddressCollector interfaces)
    {
      XmlElement element = document.CreateElement("sender", MulticasterConstants.NamespaceUri);
      string index = reader["MulticastGroupCd"].ToString();
      // A repeated code replaces the stored element with null, so no row of that code is emitted.
      // For example, codes 4, 4, 4 give no sender 4 and two duplicate comments. If the first row
      // was dropped for lacking addresses, it was never stored, so a later row with that code
      // counts as new.
      if (senders.ContainsKey(index))
      {
        senders[index] = null;
        DBGetMulticasterConfiguration.appendComment(string.Format("Multicast Group {0} has duplicate entries", index), this._input.ConfigurationElement);
      }
      else
      {
        DBGetMulticasterConfiguration.addAttribute("group-id", index, element);
        if (this._addGroupType)
          DBGetMulticasterConfiguration.addAttribute("group-type", reader["MulticastGroupType"].ToString(), element);
        DBGetMulticasterConfiguration.addAttribute("port", reader["MulticastPortNumber"].ToString(), element);
        DBGetMulticasterConfiguration.addAttribute("multicast-address", reader["MulticastIPAddress"].ToString(), element);
        string payloadDataType = reader["ExpectedPayloadDataType"].ToString();
        // PackedBinary is left implicit, while any other value, even an empty one, is written out.
        if (!object.Equals(payloadDataType, "PackedBinary"))
          DBGetMulticasterConfiguration.addAttribute("expected-payload-data-type", payloadDataType, element);
        // Each of these attributes takes the column's value, or the Default-prefixed column's
        // value when the first is NULL.
        DBGetMulticasterConfiguration.DefaultValueAdder defaultValueAdder = new DBGetMulticasterConfiguration.DefaultValueAdder(reader, element);
        defaultValueAdder.Add("time-consolidation-limit", "TimeConsolidationLimit");
        defaultValueAdder.Add("size-consolidation-limit", "SizeConsolidationLimit");
        defaultValueAdder.Add("MulticastTimeToLive", "MulticastTimeToLive");
        int mcg = (int) reader["SystemGroupMulticastGroupKey"];
        if (!this.setInterfaceAddressesAttribute(element, interfaces.GetInterfaceAddresses(mcg), index))
          return;
        // The element is stored only after its interface addresses are set, so a group without
        // addresses is never emitted.
        senders[index] = element;
      }
    }

    private void readReceiver(IDataReader reader, XmlDocument document, SortedList<string, XmlElement> receivers, DBGetMulticasterConfiguration.InterfaceAddressCollector interfaces)
    {
      XmlElement element = document.CreateElement("receiver", MulticasterConstants.NamespaceUri);
      string index = reader["MulticastGroupCd"].ToString();
      if (receivers.ContainsKey(index))
      {
        receivers[index] = null;
        DBGetMulticasterConfiguration.appendComment(string.Format("Multicast Group {0} has duplicate entries", index), this._input.ConfigurationElement);
      }
      else
      {
        DBGetMulticasterConfiguration.addAttribute("group-id", index, element);
        if (this._addGroupType)
          DBGetMulticasterConfiguration.addAttribute("group-type", reader["MulticastGroupType"].ToString(), element);
        DBGetMulticasterConfiguration.addAttribute("port", reader["MulticastPortNumber"].ToString(), element);
        DBGetMulticasterConfiguration.addAttribute("multicast-address", reader["MulticastIPAddress"].ToString(), element);
        DBGetMulticasterConfiguration.DefaultValueAdder defaultValueAdder = new DBGetMulticasterConfiguration.DefaultValueAdder(reader, element);
        defaultValueAdder.Add("buffer-size", "BufferSize");
        // payload-expected is written only when the column is false, lower-cased to "false". A
        // NULL in this column throws on the bool cast.
        if (!(bool) reader["PayloadExpected"])
          DBGetMulticasterConfiguration.addAttribute("payload-expected", reader["PayloadExpected"].ToString().ToLower(), element);
        string payloadDataType = reader["ExpectedPayloadDataType"].ToString();
        if (!object.Equals(payloadDataType, "PackedBinary"))
          DBGetMulticasterConfiguration.addAttribute("expected-payload-data-type", payloadDataType, element);
        int mcg = (int) reader["SystemGroupMulticastGroupKey"];
        if (!this.setInterfaceAddressesAttribute(element, interfaces.GetInterfaceAddresses(mcg), index))
          return;
        receivers[index] = element;
      }
    }

    private class InterfaceAddressCollector
    {
      /// <summary>
      /// Maps each key to its distinct addresses in first-seen order.
      /// </summary>
      private readonly Dictionary<int, List<string>> _ipByMulticastGroup = new Dictionary<int, List<string>>();

      public void Add(int systemGroupMulticastGroupKey, string address)
      {
        List<string> interfaces;
        if (!this._ipByMulticastGroup.TryGetValue(systemGroupMulticastGroupKey, out interfaces))
        {
          interfaces = new List<string>();
          this._ipByMulticastGroup.Add(systemGroupMulticastGroupKey, interfaces);
        }
        // Repeated addresses for a key are ignored, so the joined list never contains the same
        // address twice.
        if (interfaces.Contains(address))
          return;
        interfaces.Add(address);
      }

      /// <summary>
      /// Returns the addresses joined with commas, or null for an unknown key. For example,
      /// addresses a1 and a2 give "a1,a2".
      /// </summary>
      public string GetInterfaceAddresses(int systemGroupMulticastGroupKey)
      {
        List<string> interfaces;
        if (this._ipByMulticastGroup.TryGetValue(systemGroupMulticastGroupKey, out interfaces))
          return DBGetMulticasterConfiguration.InterfaceAddressCollector.buildInterfaceList(interfaces);
        return null;
      }

      private static string buildInterfaceList(List<string> interfaces)
      {
        if (interfaces.Count == 0)
          return null;
        string[] array = interfaces.ToArray();
        return string.Join(",", array);
      }
    }

    /// <summary>
    /// Writes an attribute from a named column, falling back to a column of the same name prefixed
    /// with Default when the first is NULL.
    /// </summary>
    private class DefaultValueAdder
    {
      private IDataReader _reader;
      private XmlElement _element;

      public DefaultValueAdder(IDataReader reader, XmlElement element)
      {
        this._element = element;
        this._reader = reader;
      }

      public void Add(string attributeName, string overrideName)
      {
        XmlAttribute xmlAttribute = this._element.OwnerDocument.CreateAttribute(attributeName);
        int columnOrdinal = this.getColumnOrdinal(overrideName);
        // Booleans go through XmlConvert and become lower-case true or false. Other values use
        // ToString, so a NULL default column gives an empty attribute.
        xmlAttribute.Value = this._reader[columnOrdinal] is bool ? XmlConvert.ToString((bool) this._reader[columnOrdinal]) : this._reader[columnOrdinal].ToString();
        this._element.Attributes.Append(xmlAttribute);
      }

      private int getColumnOrdinal(string columnName)
      {
        int ordinal = this._reader.GetOrdinal(columnName);
        if (!this._reader.IsDBNull(ordinal))
          return ordinal;
        // For example, a NULL BufferSize reads DefaultBufferSize. The default column is used even
        // if it is also NULL, and it must exist or GetOrdinal fails.
        return this._reader.GetOrdinal(string.Format("Default{0}", columnName));
      }
    }
  }
}
