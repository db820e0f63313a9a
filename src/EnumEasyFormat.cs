/*
 * Chooses how data is stored: binary, text or encrypted.
 */
namespace CalveZo.Serialization
{
	public enum EnumEasyFormat
	{
		Binary,
		Text,
		Encrypted
	}
}
