/*
 * Drives a Godot 2D camera over a map, with three view states (Locus, Portolan, PadronReal) that
 * each keep their own zoom range and remember their last zoom and, outside Locus, their last
 * position. LoadMundi copies the map and cell sizes from the world, then UpdateGameSettings sizes
 * the locus box and enters Locus. Wheel zoom, middle-button drag and keyboard panning change Zoom
 * and Position. After such a move the camera is clamped into restRect, which RecalcRestRect
 * rebuilds from the state, the zoom and the focal unit. Subscribers hear of zoom changes through
 * OnZoomChanged.
 */
using Godot;
using GodotUtils;
using MechanicaMundi;
using System;
using System.Linq;

namespace ImagoMundi;

public partial class Camera : Camera2D
{
    [Export] public Vector2 PanSpeed = new Vector2(25, 25);

    /// <summary>
    /// Defaults to an empty lambda so every call site can invoke it without a null check.
    /// </summary>
    public Action<Camera2D> OnZoomChanged = (Camera2D a) => { };

    Vector2 MapSize = new Vector2(1024, 512);
    Vector2 CellSize = new Vector2(16, 16);

    /// <summary>
    /// Multiplier applied per wheel notch; wheel-down divides by it instead.
    /// </summary>
    float zoom_step = 1.05f; // smaller = slower zooming


    float min_zoom = 10f;
    float max_zoom = 30f;

    /// <summary>
    /// Holds the allowed camera range as a min corner in Position and a max corner in Size, not a
    /// width and height; RestrictCamera reads it that way. This initial value applies only until
    /// the first RecalcRestRect.
    /// </summary>
    Rect2 restRect = new Rect2(-100, -100, 1123, 612);


    bool dragging = false;
    Vector2 drag_start_mouse_pos = Vector2.Zero;
    Vector2 drag_start_camera_pos = Vector2.Zero;

    Vector2 viewport_size = Godot.Vector2.Zero;

    public override void _Ready()
    {
        GetTree().Root.SizeChanged += () =>
        {
            OnViewportSizeChanged();
        };

        // RecalcMinZoom divides by this cached size, so it must be set before LoadMundi runs;
        // while it is zero, locus_min_zoom comes out as 2 and portolan_min_zoom as 0.
        viewport_size = GetViewportRect().Size;
    }
    public void LoadMundi(MechanicaMundi.Mundi mundi)
    {
        MapSize = mundi.Terra.MapSize.ToGDVec2();
        CellSize = mundi.Terra.CellSize.ToGDVec2();

        UpdateGameSettings(mundi);
    }

    public void OnViewportSizeChanged()
    {
        viewport_size = GetViewportRect().Size;
        RecalcMinZoom();
        // RecalcMinZoom does not update min_zoom or max_zoom, so they are reloaded here for the
        // active state. PadronReal shares the portolan range.
        switch (currentState)
        {
            case State.Locus:
                min_zoom = locus_min_zoom;
                max_zoom = locus_max_zoom;
                break;
            case State.Portolan:
                min_zoom = portolan_min_zoom;
                max_zoom = portolan_max_zoom;
                break;
            case State.PadronReal:
                min_zoom = portolan_min_zoom;
                max_zoom = portolan_max_zoom;
                break;
        }
        // Resets the zoom to a quarter of the way up the active range, so a resize discards the
        // user's zoom in every state.
        Zoom = (min_zoom + (max_zoom - min_zoom) / 4f) * Vector2.One;
        OnZoomChanged(this);
    }

    Vector2 locus_zoom = Vector2.One;
    float locus_min_zoom = 12f;
    float locus_max_zoom = 100f;
    Vector2 locusSize = new Vector2(300f, 100f);

    float portolanMargin = 200f;
    float portolan_min_zoom = 1f;
    float portolan_max_zoom = 20f;
    Vector2 portolan_zoom = Vector2.One;
    Vector2 padronReal_zoom = Vector2.One;

    Vector2? portolan_position = null;
    Vector2? padronReal_position = null;
    public void UpdateGameSettings(MechanicaMundi.Mundi mundi)
    {
        // Spans LocusRange + 1 cells on each side of the unit; e.g. with 16-pixel cells and a
        // range of 4 this gives 2 * 16 * 5 = 160.
        locusSize.X = 2 * mundi.Terra.CellSize.X * (MechanicaMundi.Gl.GameSettings.LocusRange + 1);
        locusSize.Y = 2 * mundi.Terra.CellSize.Y * (MechanicaMundi.Gl.GameSettings.LocusRange + 1);
        // Set before ChangeState so that its save step stores the freshly computed locus zoom,
        // rather than copying Zoom into another state's saved values.
        currentState = State.Locus;

        RecalcMinZoom();
        ChangeState(State.Locus);
    }


    private void RecalcMinZoom()
    {
        float right = viewport_size.X / locusSize.X;// horizontal_minZoom to preview full locus. That is twice 2 times hex distance from the edge, for better visual till locus change.
        float bottom = viewport_size.Y / locusSize.Y;
        // Adds 2 to the larger of the two fits; e.g. with a 1920x1080 viewport and a 160x160 locus
        // box: max(12 + 2, 6.75 + 2) = 14.
        locus_min_zoom = Math.Max(right + 2f, bottom + 2f);

        // -------------minZoom------------------------

        float w = viewport_size.X / MapSize.X;
        float h = viewport_size.Y / MapSize.Y;

        // e.g. 1920x1080 over a 1024x512 map: max(1.875, 2.109) = 2.109, so neither axis can show
        // more than the map.
        portolan_min_zoom = Math.Max(w, h);  // cover whole map


        //-------------start zoom------------------------
        portolan_zoom = (portolan_min_zoom + (portolan_max_zoom - portolan_min_zoom) / 4f) * Vector2.One;
        padronReal_zoom = new Vector2(portolan_zoom.X, portolan_zoom.Y);
        locus_zoom = locus_min_zoom * Vector2.One;

        if (currentState == State.Locus)
        {
            Zoom = locus_zoom;
        }
        if (currentState == State.Portolan)
        {
            Zoom = portolan_zoom;
        }
        if (currentState == State.PadronReal)
        {
            Zoom = padronReal_zoom;
        }

        OnZoomChanged(this);

        RecalcRestRect();
    }


    /// <summary>
    /// Locus follows the focal unit inside its surrounding box; Portolan and PadronReal roam the
    /// whole map, each remembering its own view.
    /// </summary>
    public enum State
    {
        Locus,
        Portolan,
        PadronReal
    }
    State currentState;

    public void ChangeState(State state)
    {
        //save state
        switch (currentState)
        {
            case State.Locus:
                // Locus keeps no position because entering it always recentres on the focal unit.
                locus_zoom = Zoom;
                break;
            case State.Portolan:
                portolan_zoom = Zoom;
                portolan_position = Position;
                break;
            case State.PadronReal:
                padronReal_zoom = Zoom;
                padronReal_position = Position;
                break;
        }

        //change state
        switch (state)
        {
            case State.Locus:
                min_zoom = locus_min_zoom;
                max_zoom = locus_max_zoom;
                Zoom = locus_zoom;

                if (_focalUnit != null)
                {
                    Position = _focalUnit.Position.ToGDVec2();
                }
                break;
            case State.Portolan:
                min_zoom = portolan_min_zoom;
                max_zoom = portolan_max_zoom;
                Zoom = portolan_zoom;

                if (portolan_position == null)
                {
                    if (_focalUnit != null)
                    {
                        Position = _focalUnit.Position.ToGDVec2();
                    }
                    else
                    {
                        Position = Vector2.Zero;
                    }
                }
                else
                {
                    Position = portolan_position.Value;
                }

                break;
            case State.PadronReal:
                min_zoom = portolan_min_zoom;
                max_zoom = portolan_max_zoom;
                Zoom = padronReal_zoom;

                if (padronReal_position == null)
                {
                    if (_focalUnit != null)
                    {
                        // Frames the fixed rectangle spanned by the two points with no margin. It
                        // relies on min_zoom and max_zoom having been set to the portolan range
                        // just above.
                        FixPointsToCamera(new Vector2(260, 420), new Vector2(1010, 35), 0);
                    }
                    else
                    {
                        Position = Vector2.Zero;
                    }
                }
                else
                {
                    Position = padronReal_position.Value;
                }
                break;
        }

        currentState = state;

        OnZoomChanged(this);

        // Rebuilds the bounds for the new state, which also clamps the position just set.
        RecalcRestRect();
    }

    int numChanged = 0;

    AUnit _focalUnit;
    public void SetFocalUnit(AUnit unit)
    {
        _focalUnit = unit;
    }





    /// <summary>
    /// Receives only input that no GUI control consumed. Both handlers see every event and filter
    /// by type themselves.
    /// </summary>
    public override void _UnhandledInput(InputEvent @event)
    {
        CameraZoom(@event);
        CameraMove(@event);
    }
    public override void _Process(double delta)
    {
        if (currentState == State.Locus)
        {
            if (_focalUnit != null)
            {
                // The focal unit may move between frames, so the locus bounds are rebuilt and the
                // camera re-clamped every frame.
                RecalcRestRect();
            }
        }

        CameraKeyboardPan();
    }

    void CameraZoom(InputEvent @event)
    {
        // --- ZOOM --- only on the press of a wheel notch, not on its release
        if (@event is not InputEventMouseButton mbx || !mbx.Pressed)
            return;

        // Modified wheel presses are left alone.
        if (mbx.ShiftPressed || mbx.CtrlPressed)
            return;

        float factor = mbx.ButtonIndex switch
        {
            MouseButton.WheelUp => zoom_step,
            MouseButton.WheelDown => 1.0f / zoom_step,
            _ => 0.0f
        };

        if (factor == 0)
            return;

        Vector2 screenSize = GetViewport().GetVisibleRect().Size;
        Vector2 oldZoom = Zoom;

        // compute new zoom
        Vector2 newZoom = Zoom * factor;
        newZoom = newZoom.Clamp(new Vector2(min_zoom, min_zoom), new Vector2(max_zoom, max_zoom));

        Vector2 center = screenSize / 2f;

        Vector2 mousePos = mbx.Position;
        Vector2 mouseOffsetFromCenter = mousePos - center;

        // Offset from the camera centre in world units, treating the screen centre as the camera
        // Position. After the zoom the same screen offset covers mouseOffsetFromCenter / newZoom.
        // E.g. an offset of 100 px with zoom going 2 → 2.1 gives 50 → 47.62, delta -2.38, so
        // Position moves +2.38 and the point under the cursor stays fixed. If clamping leaves the
        // zoom unchanged, delta is zero.
        Vector2 worldPointBefore = (mouseOffsetFromCenter) / oldZoom;

        Vector2 delta = ((mouseOffsetFromCenter / newZoom) - worldPointBefore);
        // Move camera so that world point stays under the mouse
        Zoom = newZoom;
        Position -= delta;
        RecalcRestRect();

        OnZoomChanged(this);
    }

    void CameraMove(InputEvent @event)
    {
        // Any mouse button pressed with Shift or Ctrl cancels a drag in progress.
        if (@event is InputEventMouseButton mb)
        {
            if (!mb.ShiftPressed && !mb.CtrlPressed)
            {
                if (mb.ButtonIndex == MouseButton.Middle)
                {
                    if (!dragging && mb.IsPressed())
                    {
                        dragging = true;
                        drag_start_mouse_pos = mb.GlobalPosition;
                        // Drag motion is measured from these start values rather than step by
                        // step, so rounding error does not build up over a long drag.
                        drag_start_camera_pos = Position;
                    }
                    if (dragging && !mb.IsPressed())
                    {
                        dragging = false;
                    }
                }
            }
            else
            {
                dragging = false;
            }
        }

        if (@event is InputEventMouseMotion mm)
        {
            if (dragging)
            {
                // Compute delta in screen space
                Vector2 delta = mm.GlobalPosition - drag_start_mouse_pos;

                // Convert delta to world space by dividing by zoom
                delta /= Zoom;

                // Update camera position
                Position = drag_start_camera_pos - delta;

                RestrictCamera();
            }
        }
    }
    void CameraKeyboardPan()
    {
        // Arrow key panning
        Vector2 direction = Input.GetVector("camera_left", "camera_right", "camera_up", "camera_down");
        if (direction != Vector2.Zero)
        {
            // Dividing by Zoom keeps the on-screen speed constant: each frame a key is held moves
            // PanSpeed screen pixels, i.e. 25 / Zoom world units. Frame time is not applied.
            Position += direction * PanSpeed / Zoom;

            RestrictCamera();
        }
    }

    private void RestrictCamera()
    {
        // Diagnostic for an inverted range, where the view is larger than the area it must stay
        // within.
        if (restRect.Position.X > restRect.Size.X || restRect.Position.Y > restRect.Size.Y)
        {
            GD.Print("currentState  " + currentState.ToString());
        }

        // --- RESTRICT between min and max ---
        float clampedX = Mathf.Clamp(Position.X, restRect.Position.X, restRect.Size.X);
        float clampedY = Mathf.Clamp(Position.Y, restRect.Position.Y, restRect.Size.Y);

        Position = new Vector2(clampedX, clampedY);
    }


    private void RecalcRestRect()
    {
        float left, right, top, bottom;

        // Half the visible world size; e.g. a 1920-pixel-wide viewport at zoom 12 gives 80 world
        // units.
        Vector2 cameraExtent = new Vector2(0.5f * viewport_size.X / Zoom.X, 0.5f * viewport_size.Y / Zoom.Y); //distance from camera center to visible edge


        if (currentState == State.Locus)
        {
            if (_focalUnit != null)
            {
                left = _focalUnit.Position.X - 0.5f * locusSize.X;
                right = _focalUnit.Position.X + 0.5f * locusSize.X;
                top = _focalUnit.Position.Y - 0.5f * locusSize.Y;
                bottom = _focalUnit.Position.Y + 0.5f * locusSize.Y;

                // Shrinks the locus box by the half view so the view edges stay inside it. If the
                // box crosses the map's left edge, the view's left edge is pinned at 0 and right
                // is kept no smaller than left. E.g. a unit at X = 50 with a box width of 160 and
                // an extent of 80 gives left = -30, so the result is left = 80 and right = max(80,
                // 50) = 80: the camera is pinned.
                if (left < 0)
                {
                    left = cameraExtent.X;
                    right = Math.Max(left, right - cameraExtent.X);
                }
                else if (right > MapSize.X)
                {
                    right = MapSize.X - cameraExtent.X;
                    left = Math.Min(left + cameraExtent.X, right);
                }
                else
                {
                    left = left + cameraExtent.X;
                    right = right - cameraExtent.X;
                }

                if (top < 0)
                {
                    top = cameraExtent.Y;
                    bottom = Math.Max(top, bottom - cameraExtent.Y);
                }
                else if (bottom > MapSize.Y)
                {
                    bottom = MapSize.Y - cameraExtent.Y;
                    top = Math.Min(top + cameraExtent.Y, bottom);
                }
                else
                {
                    top = top + cameraExtent.Y;
                    bottom = bottom - cameraExtent.Y;
                }
            }
            else
            {
                // Dividing the margin by zoom keeps it a constant 200 screen pixels beyond the map
                // edge; e.g. at zoom 4 the view may reach 50 world units past the map.
                left = -portolanMargin / Zoom.X + cameraExtent.X;
                right = MapSize.X + portolanMargin / Zoom.X - cameraExtent.X;
                top = -portolanMargin / Zoom.Y + cameraExtent.Y;
                bottom = MapSize.Y + portolanMargin / Zoom.Y - cameraExtent.Y;
            }

        }
        else//Portolan and PadronReal
        {
            left = -portolanMargin / Zoom.X + cameraExtent.X;
            right = MapSize.X + portolanMargin / Zoom.X - cameraExtent.X;
            top = -portolanMargin / Zoom.Y + cameraExtent.Y;
            bottom = MapSize.Y + portolanMargin / Zoom.Y - cameraExtent.Y;
        }




        // Max corner goes into the size slot, matching RestrictCamera.
        restRect = new Rect2(new Vector2(left, top), new Vector2(right, bottom));

        RestrictCamera();
    }


    /// <summary>
    /// Centres on the box around both points, widened by margin on each side, and picks the smaller
    /// of the two axis fits so the whole box is visible. E.g. points (260,420) and (1010,35) with
    /// no margin give a 750x385 box; in a 1920x1080 viewport the fits are 2.56 and 2.81, so zoom
    /// 2.56 is used before clamping. It sets GlobalPosition and does not rebuild restRect, so the
    /// caller must do that.
    /// </summary>
    public void FixPointsToCamera(Vector2 pointA, Vector2 pointB, float margin = 50f)
    {
        // Compute world rectangle
        float left = Math.Min(pointA.X, pointB.X) - margin;
        float right = Math.Max(pointA.X, pointB.X) + margin;
        float top = Math.Min(pointA.Y, pointB.Y) - margin;
        float bottom = Math.Max(pointA.Y, pointB.Y) + margin;

        Vector2 rectSize = new Vector2(right - left, bottom - top);

        // Center camera
        GlobalPosition = new Vector2((left + right) / 2f, (top + bottom) / 2f);

        // Compute required zoom to fit rect
        Godot.Vector2 viewportSize = GetViewportRect().Size;
        float zoomX = viewportSize.X / rectSize.X;
        float zoomY = viewportSize.Y / rectSize.Y;

        // Use the smaller zoom to fit entire rect
        float zoom = Math.Min(zoomX, zoomY);

        // Clamp zoom to min/max
        zoom = Mathf.Clamp(zoom, min_zoom, max_zoom);

        Zoom = new Vector2(zoom, zoom);
    }


}
