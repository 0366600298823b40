/*
 * Each physics step turns the compression difference of two wheels into equal and opposite forces.
 * For example, 0.3 and 0.1 at 6000 give 1200 and −1200.
 */
using UnityEngine;

public class TSAntiRollBar : MonoBehaviour
{
	public TSSimpleCar_Wheel wheel1;

	public TSSimpleCar_Wheel wheel2;

	public float coefficient = 6000f;

	private void FixedUpdate()
	{
		float antiRollForce = (wheel1.compression - wheel2.compression) * coefficient;
		wheel1.AntiRollBarForce = antiRollForce;
		wheel2.AntiRollBarForce = -antiRollForce;
	}
}
