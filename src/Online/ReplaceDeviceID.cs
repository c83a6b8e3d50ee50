/*
 * Inherits GetNewDeviceID's reply handling but posts the current device ID to replace_device.php;
 * TheOnline saves whatever ID comes back.
 */
namespace Online
{
    public class ReplaceDeviceID: GetNewDeviceID
    {
        protected override string service
        {
            get { return "replace_device.php"; }
        }

        protected override string postVars
        {
	        get { return string.Format( "id={0}", TheOnline.instance.deviceID ); }
        }
    }
}
