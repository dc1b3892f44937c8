/*
 * Checks whether Direct3D 9 is usable on this machine before the renderer depends on it. It
 * creates a Direct3D object and builds and discards a test device, checking that device creation
 * leaves the floating point control word unchanged. It then checks the default adapter's hardware
 * capabilities. Problems are gathered in a StringBuilder and logged as one warning, and any
 * failure or exception gives false.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
	internal static class Simple2DRendererCaps
    {
        /// <summary>
        /// A backstop around the real check: an exception that escapes it is logged as an error and
        /// reported as false.
        /// </summary>
        public static bool CheckSystemCapability()
        {
            var result = false;
            try
            {
                result = verifyDirect3DInitialization();
            }
            catch(Exception e)
            {
                Log.Error(e, "[Simple2DRendererCaps.CheckSystemCapability] Cannot verify DirectX system compatibility due to exception.");
            }

            return result;
        }

        /// <summary>
        /// The Direct3D object is disposed in the finally block whether the checks pass or fail,
        /// and the warning carries every problem gathered along the way.
        /// </summary>
        private static bool verifyDirect3DInitialization()
        {
            var stringBuilder = new StringBuilder();           
            Direct3D direct3D = null;
            bool isSupported = false;
            try
            {
                direct3D = verifyDirectXLibraryInitialization();
                isSupported = direct3D != null;
                if (isSupported)
                {
                    // Signals failure by throwing, not by returning a value; the catch blocks
                    // below handle it.
                    verifyDeviceContextCreation(direct3D);
                    // Uses &= so the adapter result is combined with what came before.
                    isSupported &= verifyAdapterCapabilities(direct3D, stringBuilder);
                }
            }
            catch (Direct3D9Exception e)
            {
                // Direct3D9Exception messages are kept as they are, since the helpers already
                // wrote full sentences into them; other exceptions get a prefix.
                stringBuilder.Append(e.Message);
                isSupported = false;
            }
            catch (Exception e)
            {
                stringBuilder.AppendFormat("Exception occured during check: {0}.", e.Message);
                isSupported = false;
            }
            finally
            {
                DisposeUtility.Dispose(ref direct3D);

                if (!isSupported)
                {
                    Log.Warn("[Simple2DRendererCaps.verifyDirect3DInitialization] DirectX in not supported by system due to following problems: {0}.", 
                            stringBuilder.ToString());
                }
            }
            return isSupported;
        }

        private static bool verifyAdapterCapabilities(Direct3D direct3D, StringBuilder stringBuilder)
        {
            // Each check uses the non-short-circuit &=, so every check runs and each missing
            // capability is named in the message, not just the first one.
            bool capabilityIsValid = true;
           
            AdapterInformation defaultAdapterInformation = direct3D.Adapters.DefaultAdapter;
            Capabilities capabilities = direct3D.GetDeviceCaps(defaultAdapterInformation.Adapter, DeviceType.Hardware);
            
            // Hardware transform and lighting, the scissor test used for clipping, and the alpha
            // blend factors used in beginSpriteDrawing.
            capabilityIsValid &= verifyCapability(stringBuilder, (capabilities.DeviceCaps & DeviceCaps.HWTransformAndLight) == DeviceCaps.HWTransformAndLight, "HWTransformAndLight");
            capabilityIsValid &= verifyCapability(stringBuilder, (capabilities.RasterCaps & RasterCaps.ScissorTest) == RasterCaps.ScissorTest, "ScissorTest");

            capabilityIsValid &= verifyCapability(stringBuilder, (capabilities.SourceBlendCaps & BlendCaps.SourceAlpha) == BlendCaps.SourceAlpha, "Source-SourceAlpha");
            capabilityIsValid &= verifyCapability(stringBuilder, (capabilities.DestinationBlendCaps & BlendCaps.InverseSourceAlpha) == BlendCaps.InverseSourceAlpha, "Destination-InverseSourceAlpha");

            // Passes if the adapter does not require power-of-two texture sizes, or if it allows
            // other sizes under conditions.
            capabilityIsValid &=
                verifyCapability(stringBuilder, ((capabilities.TextureCaps & TextureCaps.Pow2) == 0) || ((capabilities.TextureCaps & TextureCaps.NonPow2Conditional) == TextureCaps.NonPow2Conditional), "TextureNotPow2");

            capabilityIsValid &= verifyCapability(stringBuilder, (capabilities.TextureCaps & TextureCaps.SquareOnly) == 0, "TextureNotSquare");

            // The A8R8G8B8 texture format, which the renderer uses for its background texture,
            // must be supported with the current display mode's format.
            capabilityIsValid &= verifyCapability(stringBuilder,
                          direct3D.CheckDeviceFormat(defaultAdapterInformation.Adapter,
                                           DeviceType.Hardware,
                                           defaultAdapterInformation.CurrentDisplayMode.Format,
                                           Usage.None,
                                           ResourceType.Texture,
                                           Format.A8R8G8B8),
                            "A8R8G8B8_Texture");

            // Requires pixel shader version 2 or higher, using a second capability query.
            capabilityIsValid &= verifyCapability(stringBuilder, direct3D.GetDeviceCaps(defaultAdapterInformation.Adapter, DeviceType.Hardware).PixelShaderVersion.Major >= 2, "PixelShaderVersion2");
            return capabilityIsValid;
        }

        private static bool verifyCapability(StringBuilder stringBuilder, bool isSupported, string capabilityDescription)
        {
            if (!isSupported)
            {
                // Failures are joined as "name; " entries to build the warning text.
                stringBuilder.AppendFormat("{0}; ", capabilityDescription);
            }

            return isSupported;
        }

        private static Direct3D verifyDirectXLibraryInitialization()
        {
            Direct3D result = null;
            try
            {
                result = new Direct3D();
            }
            catch (Direct3D9Exception e)
            {
                // The library creation error is rethrown with context; the caller treats it like
                // any other Direct3D failure.
                throw new Direct3D9Exception(
                    string.Format("Cannot initialize DirectX library with message: {0}.", e.Message));
            }

            return result;
        }

        private static void verifyDeviceContextCreation(Direct3D direct3D)
        {
            DeviceContext context = null;

            // A small throwaway device on the default adapter with hardware vertex processing.
            // FpuPreserve is among the requested flags.
            var deviceSettings = new DeviceSettings
            {
                Width = 64,
                Height = 64,
                CreationFlags = CreateFlags.HardwareVertexProcessing | CreateFlags.FpuPreserve,
                AdapterOrdinal = direct3D.Adapters.DefaultAdapter.Adapter
            };

            try
            {
                uint currentWordControl;
                // The control word is read before and after creating the device. An unreadable
                // word throws at once.
                validateFloatingPointControlCallResult(FloatPrecisionControlHelper.GetCurrentFloatingPointControlWord(out currentWordControl));

                context = new DeviceContext(direct3D, deviceSettings);

                uint currentWordControlAfterD3DCreate;
                validateFloatingPointControlCallResult(FloatPrecisionControlHelper.GetCurrentFloatingPointControlWord(out currentWordControlAfterD3DCreate));

                // Direct3D changes floating point control flag, so we need to revert it back.
                if (currentWordControlAfterD3DCreate != currentWordControl)
                {
                    // When the word has changed it is put back before the check fails, so the
                    // process keeps its original floating point settings.
                    validateFloatingPointControlCallResult(FloatPrecisionControlHelper.SetCurrentFloatingPointControlWord(currentWordControl));
                    throw new Direct3D9Exception("Cannot use DirectX: Floating point control flag was changed during DirectX initialization, revert back flag.");
                }
            }
            catch (Direct3D9Exception e)
            {
                // Rewraps every Direct3D9Exception from this method, including the ones thrown
                // above. The test context is disposed in the finally block in every case.
                throw new Direct3D9Exception(string.Format("Cannot initialize Device context with message: {0}.", e.Message));
            }
            finally
            {
                DisposeUtility.Dispose(ref context);
            }
        }

        private static void validateFloatingPointControlCallResult(bool returnValue)
        {
            // Treats the helper's false return as a Direct3D failure, so the caller reports the
            // system as unsupported.
            if (!returnValue)
            {
                Log.Warn("Cannot use DirectX: Cannot get access to floating point control word.");
                throw new Direct3D9Exception("Cannot use DirectX: Cannot get access to floating point control word.");
            }
        }
    }
}
