/*
 * Fills an XML configuration node with unicast channel settings for one system from the three
 * result sets of dbo.PRV_UnicasterConfiguration. checkResult hands the stored Input's
 * ConfigurationNode to a UnicastClientChannelConfigurationBuilder. It reads system identity from
 * the first set, client channels with their sessions from the second and server channels from the
 * third, each only if that set exists. It then tags the node's children with a source comment and
 * returns null, because the output lives in the node.
 */
using System;
using System.Data.SqlClient;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Metadata.Domain.Provisioning;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBGetUnicasterConfiguration : DBCursorStoredProcedure
	{
		#region Private Data
        /// <summary>
        /// Set in getParameters and read in checkResult, so checkResult needs getParameters to have
        /// run first on this instance.
        /// </summary>
        private Input _input;
		#endregion Private Data

		protected override string cmdName
		{
			get { return "dbo.PRV_UnicasterConfiguration"; }	// NO_I18N
		}

		#region Constructor
		public DBGetUnicasterConfiguration(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess) : base(dataAccess)
		{
		}
		#endregion Constructor

		#region Public and protected methods

		protected override SqlParameter[] getParameters(Object inputData)
		{
			_input = (Input)inputData;
			SqlParameter parSystemKey = new SqlParameter("@SystemKey", global::System.Data.SqlDbType.Int);	//NO_I18N
			parSystemKey.Value = _input.SystemKey;
			SqlParameter parSystemTypeCd = new SqlParameter("@ProtocolTypeCd", global::System.Data.SqlDbType.Int);	//NO_I18N
			parSystemTypeCd.Value = _input.ProtocolTypeCd;
			return new SqlParameter[] { parSystemKey, parSystemTypeCd };
		}
		
		protected override Object checkResult(global::System.Data.IDataReader reader)
		{
            UnicastClientChannelConfigurationBuilder builder = new UnicastClientChannelConfigurationBuilder(_input.ConfigurationNode);

		    // Only the first row of the first set is used; NextResult below skips any further rows
		    // there.
		    if (reader.Read())
		    {
                builder.AddSID(reader["sid"].ToString());	//NO_I18N
		        // netsgroup and netscoremode are optional: a NULL leaves the builder without that
		        // setting.
		        int netsGroupOrdinal = reader.GetOrdinal("netsgroup");	//NO_I18N
		        if (!reader.IsDBNull(netsGroupOrdinal))
		        {
		            builder.AddNetsGroup(reader[netsGroupOrdinal].ToString());
		        }
                int netsCoreModeOrdinal = reader.GetOrdinal("netscoremode");	//NO_I18N
                if (!reader.IsDBNull(netsCoreModeOrdinal))
                {
                    // The numeric column goes to Enum.GetName, which gives the DotNetsCoreMode
                    // member name for that number, or null if no member has it.
                    builder.AddNetsCoreMode(Enum.GetName(typeof(QUAREVIA.Framework.Core.UnicasterContract.DotNetsCoreMode), reader[netsCoreModeOrdinal]));
                }
            }
		    
		    // Each NextResult moves to the next set; if a set is absent, its block and every later
		    // block are skipped.
		    if (reader.NextResult())
		    {
		        short? systemType = null;
		        string systemSubType = null;
                int ordinalSystemSubType = reader.GetOrdinal("systemsubtype");	//NO_I18N
                int ordinalSystemGroupKey = reader.GetOrdinal("SystemGroupKey");	//NO_I18N
                while (reader.Read())
                {
                    string subTypeStr = null;
                    if (!reader.IsDBNull(ordinalSystemSubType))
                    {
                        subTypeStr = reader[ordinalSystemSubType].ToString();
                    }
                    short newType = (short)reader["systemtypeCd"];	//NO_I18N
                    
                    // A new client channel starts only when type or subtype differs from the
                    // previous row. Rows typed (1,"A"), (1,"A"), (2,null) give two channels
                    // holding two and one sessions. Only adjacent rows are grouped, so a pair that
                    // reappears after a different one opens another channel.
                    if (systemType == null || newType != systemType || subTypeStr != systemSubType)
                    {
                        systemType = newType;
                        systemSubType = subTypeStr;
                        builder.AddClientChannel(newType, subTypeStr);
                    }
                    // Add session regardless of channal type change.
                    int channelKey = (int)reader["UnicastChannelKey"];	//NO_I18N
                    // A NULL SystemGroupKey is passed to the builder as a null short?, not as
                    // zero.
                    short? systemGroupKey = null;
                    if (!reader.IsDBNull(ordinalSystemGroupKey))
                    {
                        systemGroupKey = (short)reader[ordinalSystemGroupKey];
                    }
                    builder.AddSession(
                        channelKey, 
                        (int)reader["systemID"],	//NO_I18N
                        systemGroupKey,
                        reader["remotehost"].ToString(),	//NO_I18N
                        reader["port"].ToString(),	//NO_I18N
                        reader["targetsubsystem"].ToString(),	//NO_I18N
                        (bool)reader["compressed"],	//NO_I18N
                        (bool)reader["secure"],	//NO_I18N
                        reader["NetworkCardName"].ToString()	//NO_I18N
                        );
                }
                // apply comments after processing all channels
                builder.ApplyComments();
            }		    
		    
		    if (reader.NextResult())
		    {
		        while (reader.Read())
		        {
		            builder.AddServerChannel(
		                (short)reader["systemtypeCd"],	//NO_I18N
		                reader["port"].ToString(),	//NO_I18N
                        (byte)reader["portsecurityCd"],	//NO_I18N
                        (bool)reader["compressed"],	//NO_I18N
                        (bool)reader["secure"],	//NO_I18N
                        reader["NetworkCardName"].ToString()	//NO_I18N
                    );
		        }
		    }
		    // Runs after all three sets, so the comment reaches every child node the builder
		    // added.
		    QUAREVIA.Metadata.System.Provisioning.WSContract.Utility.ProvisioningSourceComment.AddSourceCommentToChildNodes(_input.ConfigurationNode, "UnicastChannel table");
			return null;
		}
		#endregion Public and protected methods
		
		#region Nested types
		
		internal class Input
		{
		    public int SystemKey;
		    /// <summary>
		    /// Only the property setter validates; an Input whose ProtocolTypeCd is never set keeps
		    /// the enum's default value unchecked.
		    /// </summary>
		    private ConnectionProtocolType _protocolTypeCd;
		    public ConnectionProtocolType ProtocolTypeCd
		    {
		        get
		        {
		            return _protocolTypeCd;
		        }
		        set
		        {
		            // Any value other than TCP_Socket or NETS throws ArgumentException and leaves
		            // the previous value in place.
		            if (value == ConnectionProtocolType.TCP_Socket || value == ConnectionProtocolType.NETS)
		            {
		                _protocolTypeCd = value;
		            }
		            else
		            {
		                throw new ArgumentException("ProtocolTypeCd must be TCP_Socket or NETS");
		            }
		        }
		    }
		    public global::System.Xml.XmlNode ConfigurationNode;
		}
		
		#endregion Nested types
	}
}
