using System;
/// Class to create multiple zones with specific names.
public class ADCVideoZone {
	/// The zone type.
	public ADCVideoZoneType zoneType;
	/// The zone identifier.
	public String zoneId = String.Empty;
	
	///Create a video zone,with a specific name and a zone type.
	public ADCVideoZone (String newZoneId, ADCVideoZoneType newVideoZoneType){
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
		
}
