/*
 * Draws a sphere gizmo in the Scene view at each listed transform, with that element's own color
 * and radius.
 */
using System;
using UnityEngine;

[Serializable]
public class VisualElement
{
	public Transform segment;

	public Color color = Color.green;

	public float size = 0.3f;
}

public class Visualizer : MonoBehaviour
{
	public VisualElement[] visualElements;

	private void OnDrawGizmos()
	{
		foreach (VisualElement visualElement in visualElements)
		{
			if (visualElement.segment == null) continue;
			Gizmos.color = visualElement.color;
			Gizmos.DrawSphere(visualElement.segment.position, visualElement.size);
		}
	}
}
