/*
 * Wraps the VISA wrapper's device class so a caller can get a device object for a resource locator
 * string, keeping the last one obtained in a field.
 */
using System;

using VXIPnP_VISA_Net_Wrapper;

namespace Vixi_Pnp_DotNet
{
    public class VXIPnP32Net
    {
        VXIPnP_VISA_Net_Wrapper.DeviceClassClass m_objDeviceClass = new DeviceClassClass();
        VXIPnP_VISA_Net_Wrapper.DeviceClass m_objDevice;
            
       public VXIPnP_VISA_Net_Wrapper.DeviceClass Initialize(string locator)
        {
            try
            {
                m_objDevice = m_objDeviceClass.Initialize(locator);
            }
            catch (Exception e)
            {
                // A locator that cannot be opened gives no device.
                m_objDevice = null;
            }
            // If Initialize throws, null is returned, never the device of an earlier locator.
            return m_objDevice;
        }
    }
}
