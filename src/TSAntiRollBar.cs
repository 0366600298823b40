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

	public TSAntiRollBar()
	{
	}

	private void FixedUpdate()
	{
		float single = (this.wheel1.compression - this.wheel2.compression) * this.coefficient;
		this.wheel1.AntiRollBarForce = single;
		this.wheel2.AntiRollBarForce = -single;
	}
}
