// Stand-in for the ad plugin (an ad service, not rebuilt): the zone kinds that ADCVideoZone takes.
public enum ADCVideoZoneType {
	None,
	Interstitial,
	Rewarded
}
