/*
 * Which dialog a DialogButton opens.
 */

public enum DialogType
{
	EnergyIAP,
	CoinIAP,
	Player1Customization,
	GeneralSettings,
	LanguageSettings
}
