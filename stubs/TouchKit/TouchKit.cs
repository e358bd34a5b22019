// Stand-in for TouchKit: gesture recognizers and their registry. No touch device feeds them here.
using System;
using UnityEngine;

public abstract class TKAbstractGestureRecognizer
{
	internal Vector2 location { get; set; }

	public Vector2 touchLocation() { return location; }
}

public class TKTapRecognizer : TKAbstractGestureRecognizer
{
	public int numberOfTouchesRequired = 1;
	public int numberOfTapsRequired = 1;
	public Action<TKTapRecognizer> gestureRecognizedEvent;
}

public class TKPanRecognizer : TKAbstractGestureRecognizer
{
	public int minimumNumberOfTouches = 1;
	public Vector2 deltaTranslation;
	public Action<TKPanRecognizer> gestureRecognizedEvent;
	public Action<TKPanRecognizer> gestureCompleteEvent;

	public TKPanRecognizer(float minPanDistanceCm = 0.5f) { }
}

public class TKPinchRecognizer : TKAbstractGestureRecognizer
{
	public float deltaScale;
	public Action<TKPinchRecognizer> gestureRecognizedEvent;
	public Action<TKPinchRecognizer> gestureCompleteEvent;
}

/// <summary>No touch device feeds a recognizer here, so an added one is not kept.</summary>
public class TouchKit
{
	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
	}
}
