/*
 * Exposes one pricing model through the option model interfaces, reporting names, masks and
 * parameter descriptions, taking inputs and parameter values, and returning prices and Greeks.
 * Inputs and parameters go to an IModelParameterAccepter, which collects them into
 * PricingInputData. The adapter hands that data to the accepter's PricingModel only when an output
 * is requested and something has changed since the last hand-off. A bit mask records which inputs
 * have been set, so an output is refused until the inputs it requires are present. Calculate is
 * the batch form: it reads input and output type codes from native arrays and drives the
 * single-value methods.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using eOptionModelInputType = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType;
using eOptionModelOutputType = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelOutputType;
using ICQGOptionsModelCalculate = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.ICQGOptionsModelCalculate;
using ICQGOptionsModelInfo = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.ICQGOptionsModelInfo;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    public class PricingModelAdapter<PricingInput> : ICQGOptionsModelInfo,
        ICQGOptionsModelInputs, ICQGOptionsModelOutputs, ICQGOptionsModelParameters, ICQGOptionsModelCalculate,
        ICQGOptionsModelAssemblyInfo
    {
        /// <summary>
        /// Byte stride of each entry in the native type-code arrays that Calculate reads.
        /// </summary>
        private static readonly int _intSize = Marshal.SizeOf(typeof(Int32));

        /// <summary>
        /// Input bits treated as optional, which are removed from the required masks built in the
        /// constructor; option value and implied volatility each have their own set.
        /// </summary>
        private const int OPTION_VALUE_OPTIONAL_INPUTS = 136;
        private const int IMPLIED_VOLATILITY_OPTIONAL_INPUTS = 192;
        /// <summary>
        /// Written as the result when a model calculation throws ArithmeticException, instead of
        /// letting the exception escape.
        /// </summary>
        private const double NO_CONVERGENCE_VALUE = -2147483648.0d;

        private readonly string _modelShortName;
        private readonly string _modelLongName;
        private readonly int _modelTypeMask;
        private readonly int _inputsMask;
        private readonly int _outputsMask;
        private readonly IList<ParameterSpecification> _parameterSpecifications;
        private readonly SortedList<eOptionModelParameterCode, ParameterSpecification> _specificationByCodeMap;

        private readonly IModelParameterAccepter<PricingInput> _modelParameterAccepter;

        /// <summary>
        /// Set whenever an input or parameter reaches the accepter; CalcOutputValue re-sends
        /// PricingInputData to the model only while this is true.
        /// </summary>
        private bool _isInputAcceptNeeded;

        /// <summary>
        /// Kept here rather than in the accepter, because it is used only as the argument to
        /// CalculateImpliedVolatility.
        /// </summary>
        private double _optionPrice;
        private readonly int _optionValueInputMask;
        private readonly int _impliedVolatilityInputMask;
        /// <summary>
        /// OR of every input type set so far. Bits are only ever added and never cleared, so an
        /// input once set counts as present for all later calculations.
        /// </summary>
        private int _inputCompletenessMask;

        internal PricingModelAdapter(string modelShortName, string modelLongName, int modelTypeMask, 
            int inputsMask, int outputsMask, IList<ParameterSpecification> parameterSpecifications,
            IModelParameterAccepter<PricingInput> modelParameterAccepter)
        {
            _modelShortName = modelShortName;
            _modelLongName = modelLongName;
            _modelTypeMask = modelTypeMask;
            _inputsMask = inputsMask;
            // Example: with inputsMask 255, the option-value mask is 255 & ~136 = 119 and the
            // implied-volatility mask is 255 & ~192 = 63; inputs outside inputsMask are never
            // required.
            _optionValueInputMask = inputsMask & ~OPTION_VALUE_OPTIONAL_INPUTS;
            _impliedVolatilityInputMask = inputsMask & ~IMPLIED_VOLATILITY_OPTIONAL_INPUTS;
            _outputsMask = outputsMask;
            _parameterSpecifications = parameterSpecifications;
            _modelParameterAccepter = modelParameterAccepter;
            _isInputAcceptNeeded = true;

            _specificationByCodeMap = new SortedList<eOptionModelParameterCode, ParameterSpecification>();
            foreach (ParameterSpecification specification in _parameterSpecifications)
            {
                // Defaults are pushed to the accepter for every parameter, configurable or not,
                // without the range and configurability checks of setParameterValue. This gives
                // the model a full parameter set before any caller sets one.
                _modelParameterAccepter.SetParameterValue(specification, specification.DefaultValue);

                // Only parameters with a defined code can be reached through SetParameterByCode;
                // SortedList.Add throws if two specifications share a code.
                if (specification.Code != eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED)
                    _specificationByCodeMap.Add(specification.Code, specification);
            }
        }

        #region Implement interface methods

        public void GetModelName(bool i_long, out string o_modelName)
        {
            o_modelName = i_long ? _modelLongName : _modelShortName;
        }

        public void GetModelType(out int o_modelTypeMask)
        {
            o_modelTypeMask = _modelTypeMask;
        }

        public void GetVersion(out int io_version)
        {
            io_version = 2;
        }

        public void SetSecurityCode(UInt32 i_psw_hi, UInt32 i_psw_lo, out bool o_isEnabled)
        {
            // The security code arguments are ignored, and the model always reports itself
            // enabled.
            o_isEnabled = true;
        }

        public void GetAssemblyVersion(out string o_assemblyVersion)
        {
            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            o_assemblyVersion = assemblyVersion.ToString();
        }

        public void GetAssemblyPath(out string o_assemblyPath)
        {
            string codeBase = Assembly.GetExecutingAssembly().Location;
            o_assemblyPath=codeBase;
        }

        public void GetInputsMask(out int o_mask)
        {
            o_mask = _inputsMask;
        }

        public void SetInputValue(eOptionModelInputType inputType, double value)
        {
            // An input type passes if it is nonzero and shares at least one bit with the supported
            // mask. For example, with mask 6, type 4 is accepted and type 8 is rejected.
            QUAREVIAUtils.VerifyArgument((int)inputType != 0 && ((int)inputType & (_inputsMask)) != 0,
                "Specified input type ({0}) is unsupported by this Model.",inputType);

            // The option price skips the accepter and does not set _isInputAcceptNeeded, because
            // it is passed directly to the implied volatility calculation rather than through
            // PricingInputData.
            if (inputType == eOptionModelInputType.INPUT_TYPE_OPTION_PRICE)
            {
                _optionPrice = value;
            }
            else
            {
                _modelParameterAccepter.SetInputValue(inputType,value);
                _isInputAcceptNeeded=true;
            }

            // Reached only after the type check passes, so a rejected input type leaves the
            // completeness mask unchanged.
            _inputCompletenessMask |= (int)inputType;
        }

        public void GetIsConfigurable(int nParm,out bool o_configurable)
        {
            o_configurable= _parameterSpecifications[nParm].IsConfigurable;
        }

        public void GetListItemName(Int32 nParm, Int32 nItem, out string o_itemName)
        {
            // Item queries are valid only for list parameters; nParm indexes the specifications in
            // the order they were passed to the constructor.
            checkParameterType(nParm,eOptionModelParmType.PARM_TYPE_LIST);
            o_itemName = _parameterSpecifications[nParm].ItemList[nItem];
        }

        public void GetListNItems(Int32 nParm, out int o_itemsNo)
        {
            checkParameterType(nParm,eOptionModelParmType.PARM_TYPE_LIST);
            o_itemsNo= _parameterSpecifications[nParm].ItemList.Count;
        }

        public void GetNParameters(out Int32 nParms)
        {
            nParms= _parameterSpecifications.Count;
        }

        public void GetParameterCode(Int32 nParm, out eOptionModelParameterCode o_parmCode)
        {
            o_parmCode= _parameterSpecifications[nParm].Code;
        }

        public void GetParameterDefault(Int32 nParm, out double o_defValue)
        {
            o_defValue= _parameterSpecifications[nParm].DefaultValue;
        }

        public void GetParameterMax(Int32 nParm, out double o_maxValue)
        {
            o_maxValue= _parameterSpecifications[nParm].MaxValue;
        }

        public void GetParameterMin(Int32 nParm, out double o_minValue)
        {
            o_minValue= _parameterSpecifications[nParm].MinValue;
        }

        public void GetParameterName(Int32 nParm, out string o_parmName)
        {
            o_parmName= _parameterSpecifications[nParm].Name;
        }

        public void GetParameterType(Int32 nParm, out eOptionModelParmType o_parmType)
        {
            o_parmType= _parameterSpecifications[nParm].Type;
        }

        public void SetParameterByCode(eOptionModelParameterCode i_code, double value)
        {
            ParameterSpecification parameterSpecification;
            // Unlike SetParameterValue, this lookup covers only specifications with a defined
            // code.
            QUAREVIAUtils.VerifyArgument(_specificationByCodeMap.TryGetValue(i_code, out parameterSpecification),
                "Specified parameter code ({0}) isn't supported.", i_code);

            setParameterValue(parameterSpecification, value);
        }

        public void SetParameterValue(int nParm, double value)
        {
            setParameterValue(_parameterSpecifications[nParm],value);
        }

        public void CalcOutputValue(eOptionModelOutputType outputType, out double o_value)
        {
            // Same bit test as SetInputValue, applied to the outputs mask.
            QUAREVIAUtils.VerifyArgument((int)outputType != 0 && ((int)outputType & (_outputsMask)) != 0,
                "Requested Option value ({0}) is unsupported by this Model.",outputType);

            // The completeness check runs only when data must be re-sent. Implied volatility needs
            // the inputs outside IMPLIED_VOLATILITY_OPTIONAL_INPUTS, and every other output needs
            // those outside OPTION_VALUE_OPTIONAL_INPUTS.
            if (_isInputAcceptNeeded)
            {
                if (outputType == eOptionModelOutputType.OUTPUT_TYPE_IMP_VOL)
                {
                    QUAREVIAUtils.Verify((_inputCompletenessMask & _impliedVolatilityInputMask) == _impliedVolatilityInputMask,
                        "Not all obligatary inputs are initialized. Obligatory input mask {0}. Initialized input mask {1}.", _impliedVolatilityInputMask, _inputCompletenessMask);
                }
                else
                {
                    QUAREVIAUtils.Verify((_inputCompletenessMask & _optionValueInputMask) == _optionValueInputMask,
                        "Not all obligatary inputs are initialized. Obligatory input mask {0}. Initialized input mask {1}.", _optionValueInputMask, _inputCompletenessMask);
                }
                
                // Accept runs once per batch of changes, and later outputs reuse the accepted
                // data. A failing completeness check throws before the flag is cleared, so the
                // next call checks again.
                _modelParameterAccepter.PricingModel.Accept(_modelParameterAccepter.PricingInputData);
                _isInputAcceptNeeded = false;
            }

            try
            {
                switch (outputType)
                {
                    case eOptionModelOutputType.OUTPUT_TYPE_THEO_VALUE:
                        o_value = _modelParameterAccepter.PricingModel.CalculateTheoV();
                        break;
                    case eOptionModelOutputType.OUTPUT_TYPE_DELTA:
                        o_value = _modelParameterAccepter.PricingModel.CalculateDelta();
                        break;
                    case eOptionModelOutputType.OUTPUT_TYPE_GAMMA:
                        o_value = _modelParameterAccepter.PricingModel.CalculateGamma();
                        break;
                    case eOptionModelOutputType.OUTPUT_TYPE_VEGA:
                        o_value = _modelParameterAccepter.PricingModel.CalculateVega();
                        break;
                    case eOptionModelOutputType.OUTPUT_TYPE_THETA:
                        o_value = _modelParameterAccepter.PricingModel.CalculateTheta();
                        break;
                    case eOptionModelOutputType.OUTPUT_TYPE_RHO:
                        o_value = _modelParameterAccepter.PricingModel.CalculateRho();
                        break;
                    case eOptionModelOutputType.OUTPUT_TYPE_IMP_VOL:
                        o_value = _modelParameterAccepter.PricingModel.CalculateImpliedVolatility(_optionPrice);
                        break;
                    default:
                        // Reached when the type shares a bit with the outputs mask but matches no
                        // case, such as a value combining two output bits. ArgumentException is
                        // not an ArithmeticException, so it propagates.
                        throw new ArgumentException(string.Format("The incorrect eOptionModelOutputType ({0}) came.", outputType), "outputType");
                }
            }
            catch (ArithmeticException)
            {
                o_value = NO_CONVERGENCE_VALUE;
            }
        }

        public void GetOutputsMask(out int o_mask)
        {
            o_mask = _outputsMask;
        }

        public void Calculate(int inputsNum, IntPtr inputMask, IntPtr inputs,
            int outputsNum, IntPtr outputMask, IntPtr o_value)
        {
            QUAREVIAUtils.VerifyArgument(inputMask!=IntPtr.Zero,"inputMask");
            QUAREVIAUtils.VerifyArgument(inputs!=IntPtr.Zero,"inputs");
            QUAREVIAUtils.VerifyArgument(outputMask!=IntPtr.Zero,"outputMask");
            QUAREVIAUtils.VerifyArgument(o_value!=IntPtr.Zero,"o_value");

            double[] newInputs = new double[inputsNum];
            // Input values are copied out as inputsNum doubles, while their type codes are read as
            // 32-bit integers at offset i * _intSize, so entry i of both arrays describes one
            // input.
            Marshal.Copy(inputs, newInputs, 0, inputsNum);

            for (int i = 0; i < inputsNum; i++)
            {
                Int32 inputType = Marshal.ReadInt32(inputMask, i * _intSize);
                // Inputs are applied in array order, so a repeated type keeps its last value. An
                // unsupported type throws, and the inputs before it stay applied.
                SetInputValue((eOptionModelInputType)inputType, newInputs[i]);
            }

            double[] newOutputs = new double[outputsNum];
            for (int i = 0; i < outputsNum; i++)
            {
                Int32 outputType = Marshal.ReadInt32(outputMask, i * _intSize);
                // Outputs are computed one at a time; if any of them throws, nothing is copied
                // back to o_value.
                CalcOutputValue((eOptionModelOutputType)outputType, out newOutputs[i]);
            }

            // Results are written back as outputsNum consecutive doubles, in the same order as the
            // output type codes.
            Marshal.Copy(newOutputs, 0, o_value, outputsNum);
        }

        #endregion

        private void setParameterValue(ParameterSpecification parameterSpecification, double value)
        {
            // Both bounds are inclusive: a barrier value of 10000 passes, while 0 fails the tiny
            // positive minimum.
            QUAREVIAUtils.VerifyArgument(parameterSpecification.IsConfigurable, "Specified parameter isn't configurable.");
            QUAREVIAUtils.VerifyArgument(value >= parameterSpecification.MinValue && value <= parameterSpecification.MaxValue,
                "Specified parameter value is incorrect.");

            _modelParameterAccepter.SetParameterValue(parameterSpecification, value);
            // Marks the data as changed so the next CalcOutputValue re-sends it to the model.
            _isInputAcceptNeeded = true;
        }

        private void checkParameterType(Int32 nParm, eOptionModelParmType expectedType)
        {
            // Called before ItemList is read, since ItemList is null for non-list parameters.
            QUAREVIAUtils.VerifyArgument(expectedType == _parameterSpecifications[nParm].Type, "The parameter type is invalid.");
        }
    }
}
