/*
 * Maps an ExplosionQuality to one of three stored explosion ids: High, Medium and Low each pick
 * their own id, and any other value falls back to the low-quality one.
 */
using UnityEngine;
using aldetor;

public class QualityAwareExplosion : MonoBehaviour {

	public UniqueId HighQuality;
	public UniqueId MediumQuality;
	public UniqueId LowQuality;
	
	public UniqueId GetExplosion(ExplosionQuality _quality) {
		if(_quality == ExplosionQuality.High) {
			return HighQuality;
		} else if(_quality == ExplosionQuality.Medium) {
			return MediumQuality;
		} else if(_quality == ExplosionQuality.Low) {
			return LowQuality;
		} 
		return LowQuality;
	}
	
}
