namespace Quasania.Core.Helpers;

using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

public partial class SystemHelper
{
    /// <summary>
    /// Получает машиночитаемый идентификатор устройства
    /// </summary>
    /// <returns>Хэш-код для машиночитаемого идентификатора устройства</returns>
    public static string GetMachineID()
	{
		// Concatenates drive, CPU and board values with dashes; the same hardware always yields
		// the same string and so the same ID.
		var id = $"{GetHardwareValue("PHYSICALDRIVE0", "SerialNumber")}" +
				 $"-{GetHardwareValue("CpuSource", "HardwareProperty")}" +
				 $"-{GetHardwareValue("BoardSource", "HardwareProperty")}";

		return CalculateHash(id);
	}

	#region Private methods

	/// <summary>
	/// Расчет суммы SHA256 хеша
	/// </summary>
	/// <param name="str">Строка для расчета суммы хеш</param>
	/// <returns><see cref="System.String"/> возвращает сумму SHA256 хеша</returns>
	private static string CalculateHash(string str)
    {
        // Returns 64 uppercase hex characters, two per hash byte.
        using (SHA256 sha256 = SHA256.Create())
        {
            byte[] hashValue = sha256.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashValue)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }

    #endregion Private methods
}
