/*
 * Holds a snapshot of a COM symbol-to-session association, copied once by Create into private
 * fields that nothing else assigns. Id, IsForAll and Symbol are read through explicit interface
 * members, and SessionName is a public property. If a COM read fails during the copy, Create
 * returns null instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal sealed class SymbolSessionAssociation : ISymbolSessionAssociation
    {
        #region Fields
        Guid _id;

        bool _isForAll;

        string _symbol;

        string _sessionName;

        #endregion

        #region Private Constructor

        /// <summary>
        /// Private so Create is the only way to build one; its object initializer can set the
        /// private fields because it runs inside the class.
        /// </summary>
        private SymbolSessionAssociation() { }

        #endregion
        
        #region ISymbolSessionAssociation Members

        /// <summary>
        /// Explicit implementation: Id, IsForAll and Symbol are reachable only through the
        /// interface type.
        /// </summary>
        Guid ISymbolSessionAssociation.Id
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _id;
            }
        }

        bool ISymbolSessionAssociation.IsForAll
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _isForAll;
            }
        }

        string ISymbolSessionAssociation.Symbol
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _symbol;
            }
        }
        #endregion
        public string SessionName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _sessionName;
            }
        }

        #region Provider

        public static ISymbolSessionAssociation Create(ICQGSymbolSessionAssociation quareviaAssociation)
        {
            quareviaAssociation.VerifyArgumentNotNull("quareviaAssociation");
            try
            {
                // The COM GUID string is parsed into a Guid. Only COMException is caught below, so
                // a parse error propagates instead of becoming null.
                var guid = new Guid(quareviaAssociation.GUID);
                // ForAll goes through Convert.ToBoolean rather than a cast.
                bool isForAll = Convert.ToBoolean(quareviaAssociation.ForAll);
                string symbol = quareviaAssociation.Symbol;
                string sessionName = quareviaAssociation.SessionName;
                // A null or empty session name falls back to "QUAREVIA Standard", so SessionName
                // is never empty.
                if (string.IsNullOrEmpty(sessionName))
                {
                    sessionName = "QUAREVIA Standard";
                }

                return new SymbolSessionAssociation
                {
                    _id = guid,
                    _isForAll = isForAll,
                    _symbol = symbol,
                    _sessionName = sessionName
                };
            }
            catch (COMException e)
            {
                // Callers of Create must handle a null result whenever a COM read fails.
                Log.Error(e, "[SymbolSessionAssociation.Create] : {0}", "Errors occurred during AO calls.");
                return null;
            }
        }
        #endregion    
    }
}
