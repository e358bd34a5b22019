/*
 * Turns TouchKit tap, pan and pinch gestures into control of an orthographic camera and hex tile
 * selection on the map. Start registers the three recognizers. A tap is converted to world space,
 * mapped to a row and column by ScreenToHex, and the tile found there is passed to tileSelected.
 * Pans and pinches act only while mapMode is set and no UI element is under a touch; a move is
 * clamped to the map bounds and then CameraRect is recomputed. Each frame Update refreshes the
 * over-UI flag and clears the flag that blocks repeated taps.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.map;
using DG.Tweening;

public class TouchCamera : MonoBehaviour
{
    public delegate void TileSelected(Tile tile);
    /// <summary>
    /// Called from CheckClick with the tile under a tap, only when the map returns a tile.
    /// </summary>
    public TileSelected tileSelected;

    Camera cameraMain;
    /// <summary>
    /// The camera's view padded by a margin; UpdateCameraRectSize rebuilds it after each move,
    /// tween end, pinch end and ResetZoom.
    /// </summary>
    [HideInInspector] public Rect CameraRect;
    /// <summary>
    /// Gates taps, pans and pinches; it is set from outside this class.
    /// </summary>
    [HideInInspector] public bool mapMode;

    public int minZoom, maxZoom;

	/// <summary>
	/// Visible world width, cached by UpdateCameraRectSize so UpdateCameraRectPosition can centre
	/// the rect horizontally.
	/// </summary>
	float horizExtent;
    
    Vector3 cameraPosition;
    Transform cameraTrans;
    float startZoom;

    /// <summary>
    /// True while a touch is over UI, as set by OverGUI; forced false when there are no touches.
    /// </summary>
    bool over = false;
    /// <summary>
    /// Set at the end of a handled tap and cleared on the next Update, so only the first tap in a
    /// frame is handled.
    /// </summary>
    bool tapped = false;

    int fingerID = -1;

    void Start()
    {
        fingerID = 0;
        cameraMain = Camera.main;
        cameraTrans = cameraMain.transform;
        // Kept so ResetZoom can restore the starting zoom.
        startZoom = cameraMain.orthographicSize;

        CameraRect = new Rect();

        var tapRecognizer = new TKTapRecognizer();
        tapRecognizer.numberOfTouchesRequired = 1;
        tapRecognizer.numberOfTapsRequired = 1;
        tapRecognizer.gestureRecognizedEvent += CheckClick;
        TouchKit.addGestureRecognizer(tapRecognizer);

        var panRecognizer = new TKPanRecognizer(0.5f);
        panRecognizer.minimumNumberOfTouches = 1;
        panRecognizer.gestureRecognizedEvent += OnMove;
        // Both the recognized and complete events go to OnMove, so the final delta of a drag is
        // also applied.
        panRecognizer.gestureCompleteEvent += OnMove;
        TouchKit.addGestureRecognizer(panRecognizer);

        var pinchRecognizer = new TKPinchRecognizer();
        pinchRecognizer.gestureRecognizedEvent += OnZoom;
        // The rect is recomputed only when the pinch ends, so CameraRect keeps its old size while
        // a pinch is in progress.
        pinchRecognizer.gestureCompleteEvent += OnZoomEnd;
        TouchKit.addGestureRecognizer(pinchRecognizer);
    }

    void Update()
    {
        if (Input.touches.Length > 0)
        {
            OverGUI();
        }
        else
        {
            this.over = false;
        }

        //UNBLOCK CLICK WHEN UPDATE AFTER CheckClick
        if (this.tapped)
        {
            this.tapped = false;
        }
    }

    /// <summary>
    /// Keeps the camera's depth, and tweens unless snap is true; this default differs from
    /// ClampToBounds, which snaps by default.
    /// </summary>
    public void MoveCameraTo(Vector3 click, bool snap = false)
    {
		click.z = cameraTrans.position.z;
        ClampToBounds(click, snap);
    }

    public void ResetZoom()
    {
        // Only the zoom is restored; the position is not clamped again.
        cameraMain.orthographicSize = startZoom;
		UpdateCameraRectSize();
    }

    void CheckClick(TKTapRecognizer tapRecognizer)
    {
        if (this.tapped) return; //BLOCK CLICK WHEN CALLED TWICE INCORRECTLY AT SOME TIMES
        if (this.over) return;

        if (EventSystem.current.IsPointerOverGameObject() || EventSystem.current.IsPointerOverGameObject(this.fingerID))
        {
            return;
        }
        if (!this.mapMode) return;

        Vector2 touch = cameraMain.ScreenToWorldPoint(tapRecognizer.touchLocation());

        int row, column;
        ScreenToHex(touch.x, touch.y, out row, out column);

        Tile tile = GameControl.game.map.GetTile(row, column);
        if (tile != null)
        {
            tileSelected(tile);
        }

        // Checked separately from tile selection, so a single tap can both select a tile and drop
        // a crate.
        if (GameControl.game.hexMap.zeppelin.isActive && GameControl.game.hexMap.zeppelin.boxCollider.OverlapPoint(touch))
        {
            GameControl.game.DropCrate();
        }

        this.tapped = true;
    }

    void OnMove(TKPanRecognizer panRecognizer)
    {
        if (this.over) return;
        if (!mapMode) return;
        // Negated so the camera moves against the finger's direction; scaled by frame time.
        Vector3 newPos = -panRecognizer.deltaTranslation * Time.deltaTime;

        ClampToBounds(cameraTrans.position + newPos);
    }

    void OnZoom(TKPinchRecognizer pinchRecognizer)
    {
        if (this.over) return;
        if (!mapMode) return;
        // Spreading the fingers gives a positive deltaScale, which lowers the size and zooms in.
        // Example: size 10 and deltaScale 0.2 give 10 - 0.3 = 9.7, which is then kept within
        // minZoom and maxZoom.
        cameraMain.orthographicSize = Mathf.Min(maxZoom, Mathf.Max(minZoom, cameraMain.orthographicSize + (pinchRecognizer.deltaScale * -1.5f)));
    }

	void OnZoomEnd(TKPinchRecognizer pinchRecognizer)
	{
		if (!mapMode) return;
		UpdateCameraRectSize();
	}

    void ScreenToHex(float x, float y, out int row, out int column)
    {
        // Takes world coordinates, since CheckClick passes the output of ScreenToWorldPoint.
        y += HexMap.TileC;

        // Casting truncates toward zero, so 1 is subtracted for negative y to round down; y = -0.5
        // gives 0 - 1 = row -1.
        row = (int)(y / HexMap.TileH75) - ((y < 0) ? 1 : 0);

        // Even rows are offset by half a tile (1.11).
        bool evenRow = (row % 2 == 0);

        x += (evenRow) ? HexMap.TileWH : 0;

        column = (int)(x / HexMap.TileWidth) - ((x < 0) ? 1 : 0);

        // Find subtile coordinates within tile
        double subtileY = y - (row * HexMap.TileH75);
        double subtileX = x - (column * HexMap.TileWidth);

        // The point lies above the left sloped edge, so it belongs to the next row, and on even
        // rows to the column one step left.
        if (subtileY > HexMap.TileM * subtileX + HexMap.TileHH)
        {
            row = row + 1;
            if (evenRow)
            {
                column = column - 1;
            }
        }
        else if (subtileY > -HexMap.TileM * (subtileX - HexMap.TileWidth) + HexMap.TileHH)
        {
            row = row + 1;
            if (!evenRow)
            {
                column = column + 1;
            }
        }
    }

    void ClampToBounds(Vector3 newPosition, bool snap = true)
    {
        cameraPosition = cameraTrans.position;
        Rect map = GameControl.game.gameData.mapBounds;

        // The depth of the current position is kept, so the clamped target never changes the
        // camera's z.
        newPosition.Set(
            Mathf.Clamp(newPosition.x, map.xMin, map.xMax),
            Mathf.Clamp(newPosition.y, map.yMin, map.yMax),
            cameraPosition.z
            );

        cameraPosition = newPosition;
        if (snap)
        {
            cameraTrans.position = newPosition;
        }
        else
        {
            // Without snap the move tweens over 0.6s; the rect below is computed from the
            // position before the tween and again once it ends.
            cameraTrans.DOMove(newPosition, 0.6f).OnComplete(UpdateCameraRectSize);
        }
        UpdateCameraRectSize();
    }

    void UpdateCameraRectPosition()
    {
        // The rect starts one tile left of and below the view edge. horizExtent is the full width,
        // so it is halved, while orthographicSize is already half the height.
        CameraRect.x = cameraTrans.position.x - (this.horizExtent / 2) - HexMap.TileWidth;
        CameraRect.y = cameraTrans.position.y - (cameraMain.orthographicSize) - HexMap.TileHeight;
    }

    void UpdateCameraRectSize()
    {
        float orthExtent = cameraMain.orthographicSize * 2f;
        this.horizExtent = orthExtent * (float)Screen.width / (float)Screen.height;
        CameraRect.width = this.horizExtent + 4.44f;
        CameraRect.height = orthExtent + 5.12f;

        UpdateCameraRectPosition();
    }

    void OverGUI()
    {
        this.over = EventSystem.current.IsPointerOverGameObject() || EventSystem.current.IsPointerOverGameObject(fingerID);
        if (!this.over)
            this.over = EventSystem.current.currentSelectedGameObject || EventSystem.current.alreadySelecting;

        if (!this.over && Input.touchCount > 0)
        {
            // Checks each of the first two touches by its own finger id, because fingerID stays
            // fixed at 0.
            this.over = this.over || EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        if (!this.over && Input.touchCount > 1)
        {
            this.over = this.over || EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId);
        }
    }
}
