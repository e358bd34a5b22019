// Stand-in for TouchKit: gesture recognizers and their registry. No touch device feeds them here.
using System;
using System.Collections.Generic;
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

/// <summary>Holds the added recognizers until the engine resets.</summary>
public class TouchKit
{
	static readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		EngineHost.Resetting -= recognizers.Clear;
		EngineHost.Resetting += recognizers.Clear;
		recognizers.Add(recognizer);
	}
}
