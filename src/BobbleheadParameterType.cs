/*
 * What pressing a bobblehead message's button does (NewBobbleheadManager.DoButtonStuff): none
 * does nothing, url and urlPlatformSpecific open the message's first or second data string as a
 * link, DACrosspromo and ARCrosspromo open the cross-promoted games (such messages are never
 * picked to show), Facebook opens the game's page, WhatsNew plays the what's-new video and
 * Navigate goes to the menu named in the first data string. None is an asset's default and has no
 * action of its own.
 */
public enum BobbleheadParameterType
{
	None,
	none,
	url,
	urlPlatformSpecific,
	DACrosspromo,
	ARCrosspromo,
	Facebook,
	WhatsNew,
	Navigate
}
