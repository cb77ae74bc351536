/*
 * Checks a client name against a limit of 16 bytes in its UTF-8 encoding, not a limit on its
 * character count.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    public static class DmClientNameValidator
    {
        public static bool IsValid(string clientName)
        {
            // The name is first encoded as UTF-16 and then converted to UTF-8; a null name makes
            // GetBytes throw ArgumentNullException.
            var unicodeClientName = System.Text.Encoding.Unicode.GetBytes(clientName);
            byte[] utf8ClientName = System.Text.Encoding.Convert(
                System.Text.Encoding.Unicode,
                System.Text.Encoding.UTF8,
                unicodeClientName);
            // For example, 16 ASCII letters give 16 bytes and pass, while 9 letters such as é take
            // 2 bytes each, give 18 bytes and fail.
            return utf8ClientName.Length <= 16;
        }
    }
}
