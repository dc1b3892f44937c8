/*
 * Declares the COM-visible contract through which a host drives an option pricing model. The host
 * can read model information, list and set configurable parameters, learn which inputs and outputs
 * the model supports as bit masks, push input values and read computed outputs. The input, output
 * and model-type enums use distinct powers of two so that a mask can combine them. Every interface
 * is IUnknown-based, so COM clients bind by vtable slot, and reordering, inserting or removing
 * members breaks existing binary callers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces
{
    /// <summary>
    /// Takes only raw pointers and counts, so nothing here describes the layout of the buffers
    /// behind inputMask, inputs, outputMask and o_value, and caller and implementer must agree on
    /// it themselves.
    /// </summary>
    [ComVisible(true)]
    [Guid("3739511E-E80A-4C49-AA1C-83FAE73E2292")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICQGOptionsModelCalculate
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Calculate([In] int inputsNum,
            [In] IntPtr inputMask,
            [In] IntPtr inputs,
            [In] int outputsNum,
            [In] IntPtr outputMask,
            [Out] IntPtr o_value);

    }


    /// <summary>
    /// Parameters are addressed by an index nParm, and GetNParameters supplies the count. The type
    /// reported by GetParameterType decides which group of getters applies: min, max and default
    /// for integer and decimal parameters, item count and item names for list parameters.
    /// </summary>
    [ComVisible(true)]
    [Guid("59685CD9-6F06-11D3-85D6-00C04F607053")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICQGOptionsModelParameters
    {
        #region common parameters

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetNParameters(
            [Out] out int nParms);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetParameterName(
            [In] int nParm,
            [Out, MarshalAs(UnmanagedType.LPWStr)] out string o_parmName);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetParameterType(
            [In] int nParm,
            [Out] out eOptionModelParmType o_parmType);

        #endregion
        #region parameters of integer and decimal types

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetParameterMin(
            [In] int nParm,
            [Out] out double o_minValue);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetParameterMax(
            [In] int nParm,
            [Out] out double o_maxValue);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetParameterDefault(
            [In] int nParm,
            [Out] out double o_defValue);

        #endregion
        #region parameters of list type

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetListNItems(
            [In] int nParm,
            [Out] out int o_itemsNo);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetListItemName(
            [In] int nParm,
            [In] int nItem,
            [Out, MarshalAs(UnmanagedType.LPWStr)] out string o_itemName);

        #endregion
        #region "Configuration" additions

        /// <summary>
        /// MarshalAs U1 passes the bool as a single byte rather than as a four-byte Win32 BOOL, so
        /// the native side must read and write one byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetIsConfigurable([In] int nParm, [Out] [MarshalAs(UnmanagedType.U1)] out bool o_configurable);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetParameterCode([In] int nParm, [Out] out eOptionModelParameterCode o_parmCode);
        /// <summary>
        /// A value can be set either by index or, through SetParameterByCode, by
        /// eOptionModelParameterCode.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetParameterValue([In] int nParm, [In] double value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetParameterByCode([In] eOptionModelParameterCode i_code, [In] double value);
        
        #endregion
    }

    /// <summary>
    /// GetInputsMask ORs eOptionModelInputType flags, and SetInputValue then receives one value per
    /// input, all as doubles, including INPUT_TYPE_IS_CALL. For example, a mask of 66 means strike
    /// price (2) plus volatility (64).
    /// </summary>
    [ComVisible(true)]
    [Guid("59685CDA-6F06-11D3-85D6-00C04F607053")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICQGOptionsModelInputs
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetInputsMask(
           [Out] out int o_mask);

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetInputValue([In] eOptionModelInputType inputType,
                                 [In] double value);
    }

    /// <summary>
    /// GetOutputsMask ORs eOptionModelOutputType flags, and CalcOutputValue is asked for one output
    /// at a time. For example, 0x03 means theoretical value plus delta.
    /// </summary>
    [ComVisible(true)]
    [Guid("59685CDC-6F06-11D3-85D6-00C04F607053")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICQGOptionsModelOutputs
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetOutputsMask(
           [Out] out int o_mask);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void CalcOutputValue([In] eOptionModelOutputType outputType,
            [Out] out double o_value);
    }


    [ComVisible(true)]
    [Guid("59685CDD-6F06-11D3-85D6-00C04F607053")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICQGOptionsModelInfo
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetModelName(
            [In, MarshalAs(UnmanagedType.U1)] bool i_long,
            [Out, MarshalAs(UnmanagedType.LPWStr)] out string o_modelName);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetVersion(
            [Out] out int  io_version);


        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetModelType(
            [Out] out int o_modelTypeMask);


        /// <summary>
        /// The code arrives as two 32-bit unsigned halves, and the result comes back through
        /// o_isEnabled.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetSecurityCode(
            [In] uint i_psw_hi,
            [In] uint i_psw_lo,
            [Out, MarshalAs(UnmanagedType.U1)] out bool  o_isEnabled);

    }

    [ComVisible(true)]
    [Guid("6A3EBE85-49CB-48ac-89EE-80EA2F83D402")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICQGOptionsModelAssemblyInfo
    {
        /// <summary>
        /// These string outputs carry no MarshalAs, so the default COM interface marshalling as
        /// BSTR applies, unlike the LPWStr strings elsewhere in this file.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetAssemblyVersion(
           [Out] out string o_assemblyVersion);

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetAssemblyPath(
           [Out] out string o_assemblyPath);
    }

    /// <summary>
    /// Values are bit flags that GetModelType can OR together. For example, FUTURES plus AMERICAN
    /// gives 5. EXCLUSIVE, 1 &lt;&lt; 26 (67108864), sits well above the other flags.
    /// </summary>
    [ComVisible(true)]
    [Guid("910382CE-F1DB-4a05-9E46-EA9AB3845EA9")]
    public enum eOptionModelType
    {
        MODEL_TYPE_UNDEFINED = 0,

        MODEL_TYPE_FUTURES = 1,
        MODEL_TYPE_EQUITIES = 2,

        MODEL_TYPE_AMERICAN = 4,
        MODEL_TYPE_EUROPEAN = 8,

        MODEL_TYPE_CURRENCIES = 16,

        MODEL_TYPE_EXOTIC_BARRIER = 32,
        MODEL_TYPE_EXOTIC_BINARYAON = 64,
        MODEL_TYPE_EXOTIC_LOOKBACK = 128,

        MODEL_TYPE_EXCLUSIVE = 1 << 26
    }


    [ComVisible(true)]
    [Guid("2B721748-313A-44fc-A2F3-F473607EE7D1")]
    public enum eOptionModelParmType
    {
        /// <summary>
        /// Values are sequential, not flags, so a parameter has exactly one type.
        /// </summary>
        PARM_TYPE_INTEGER = 0,
        PARM_TYPE_DECIMAL,
        PARM_TYPE_LIST
    };


    [ComVisible(true)]
    [Guid("0F27F563-23DD-4610-9D7B-C8E1141594FE")]
    public enum eOptionModelOutputType
    {
        /// <summary>
        /// Each output is one bit, and the eight outputs fill the low byte, 0x01 through 0x80.
        /// </summary>
        OUTPUT_TYPE_THEO_VALUE = 0x01,
        OUTPUT_TYPE_DELTA     = 0x02,
        OUTPUT_TYPE_GAMMA     = 0x04,
        OUTPUT_TYPE_VEGA      = 0x08,
        OUTPUT_TYPE_THETA     = 0x10,
        OUTPUT_TYPE_RHO       = 0x20,
        OUTPUT_TYPE_IMP_VOL   = 0x40,
        OUTPUT_TYPE_IMP_UND   = 0x80
    };

    [ComVisible(true)]
    [Guid("C6EF9A38-C772-49e3-861E-D604F829A518")]
    public enum eOptionModelInputType
    {
        /// <summary>
        /// Each input is one bit, so all eight together form the mask 255.
        /// </summary>
        INPUT_TYPE_IS_CALL      = 1,
        INPUT_TYPE_STRIKE_PRICE = 2,
        INPUT_TYPE_UNDER_PRICE  = 4,
        INPUT_TYPE_OPTION_PRICE = 8,
        INPUT_TYPE_DAYS_TO_EXP  = 16,
        INPUT_TYPE_INTEREST_RATE= 32,
        INPUT_TYPE_VOLATILITY   = 64,
        INPUT_TYPE_DAYS_IN_YEAR = 128
    }
    
    [ComVisible(true)]
    [Guid("2F59F467-C496-4fe1-97E5-3B48430FD8FE")]
    public enum eOptionStyle
    {
        American = 0,
        European = 1
    }

    [ComVisible(true)]
    [Guid("AF16DFF1-0688-4f00-8ECE-51B9B40231DD")]
    public enum eUnderlyingType
    {
        Futures  = 0,
        Equity   = 1,
        Currency = 2
    }

    [ComVisible(true)]
    [Guid("021E0A4A-CC2E-4651-B956-D132C9C86414")]
    public enum eOptionModelParameterCode
    {
        /// <summary>
        /// Codes are sequential identifiers, not flags, so they must not be ORed. UNDEFINED is 0.
        /// </summary>
        PARAMETER_CODE_UNDEFINED     = 0x00,

        PARAMETER_CODE_DIVIDENDS     = 0x01,
        PARAMETER_CODE_UND_TYPE      = 0x02,
        PARAMETER_CODE_STYLE         = 0x03,

        PARAMETER_CODE_FOREIGN_IR    = 0x04,
        PARAMETER_CODE_IR_VOL        = 0x05,
        PARAMETER_CODE_IR_CORREL     = 0x06,
    }
}
