/*
 * Tracks a float energy level, raw and normalized against TotalPoints, with a settable
 * SecondsPerPoint rate; callers can spend, empty, set, freeze, thaw, refill at a custom rate or
 * fill instantly to a target.
 */
using UnityEngine;

public interface IEnergyTracker
{
	float TotalPoints {get;}
	float SecondsPerPoint {get; set;}
	float EnergyAvailableNormalized{get;}
	float EnergyAvailable {get;}
	
	void UseEnergy(float cost);
	void EmptyEnergy();
	
	void SetEnergy(float energy);
	
	void FreezeEnergy();
	void ThawEnergy();
	
	void FillEnergyWithCustomSpeed(float secondsPerPoint);
	void FillEnergyInstantly(float targetEnergyLevel);
}
