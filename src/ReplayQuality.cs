/*
 * The replay qualities a recorder configuration is chosen by.
 */
public enum ReplayQuality
{
	Low,
	Medium,
	High
}
