/*
 * Moves a UI knob inside a square around its start position while the pointer drags it, and turns
 * the knob offset into velocities stored on GV. For JoystickFor == MainHero, dragging sets
 * targetX/targetY and Update eases GV.VelocyMoveX/Y toward them each frame; for any other value,
 * dragging writes GV.VelocyShootX/Y directly. Releasing the pointer snaps the knob back and zeroes
 * the velocities. Start caches the RectTransform, start position and canvas that OnDrag needs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler
{
    /// <summary>
    /// Largest knob offset per axis in local units, and also the divisor in UpdateVirtualAxes, so
    /// shoot values span -1..1 and move targets span -2..2.
    /// </summary>
    public int MovementRange = 100;

    // Options for which axes to use
    public enum AxisOption
    {
        Both, // Use both
        OnlyHorizontal, // Only horizontal
        OnlyVertical // Only vertical
    }
    public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use

    public string horizontalAxisName = "Horizontal"; // The name given to the horizontal axis for the cross platform input
    public string verticalAxisName = "Vertical";

    /// <summary>
    /// MainHero routes output to movement; every other value routes it to shooting.
    /// </summary>
    public TypeOption JoystickFor = TypeOption.MainHero;

    Vector3 OldPos = Vector3.zero;

    Vector3 m_StartPos;

    RectTransform tr;
    RectTransform canvasRectTransform;

    // Use this for initialization
    void Start()
    {
        tr = GetComponent<RectTransform>();
        m_StartPos = tr.localPosition;

        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
            canvasRectTransform = canvas.transform as RectTransform;
        OldPos = Vector3.zero;
        GV.FixShoot = 1f;

    }

    public void OnDrag(PointerEventData data)
    {
        Vector3 newPos = Vector3.zero;

        // convert cursor screen position to the recttransform lcoal position...
        Vector2 direction;
        Vector2 position = data.position;

        // direction receives the pointer position in the canvas's local space.
        bool res = RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, position, data.pressEventCamera, out direction);

        int newx;
        // The offset is truncated to an int and then clamped; e.g. direction.x 300 with start x
        // 100 gives 300-100-48 = 152, clamped to 100.
        newx = (int)(direction.x - m_StartPos.x - 48f);

        newx = Mathf.Clamp(newx, -MovementRange, MovementRange);
        if (axesToUse != AxisOption.OnlyVertical)
            newPos.x = newx;

        int newy;

        newy = (int)(direction.y - m_StartPos.y - 48f);

        newy = Mathf.Clamp(newy, -MovementRange, MovementRange);
        if (axesToUse != AxisOption.OnlyHorizontal)
            newPos.y = newy;

        // z is kept at the start value, so only x/y move.
        tr.localPosition = new Vector3(m_StartPos.x + newPos.x, m_StartPos.y + newPos.y, m_StartPos.z);
        UpdateVirtualAxes(tr.localPosition);
    }

    void UpdateVirtualAxes(Vector3 value)
    {
        // delta is start minus knob, so it is opposite to the drag; e.g. knob at start+(50,-100),
        // range 100 gives (-0.5, 1), so targetX = 1, targetY = -2, or shoot X = -0.5, Y = 1.
        var delta = m_StartPos - value;
        Vector3 tmpDel = OldPos - value;
        delta /= MovementRange;

        if (JoystickFor == TypeOption.MainHero)
            targetX = -delta.x * 2f;
        else
        {
            GV.VelocyShootX = delta.x;
        }

        if (JoystickFor == TypeOption.MainHero)
            targetY = -delta.y * 2f;
        else
        {
            GV.VelocyShootY = delta.y;
        }
        OldPos = value;
        
    }

    float targetX; 
    float targetY; 
    float targetTimer;

    void Update()
    {
        if (targetX != 0f || GV.VelocyMoveX != 0f)
        {
            // SmoothStep clamps t to 0..1; at 60 fps t = 0.2 and the eased fraction is
            // 3*0.04-2*0.008 = 0.104 of the remaining gap per frame.
            GV.VelocyMoveX = Mathf.SmoothStep(GV.VelocyMoveX, targetX, Time.deltaTime * 12f);
        }
        if (targetY != 0f || GV.VelocyMoveY != 0f)
        {
            GV.VelocyMoveY = Mathf.SmoothStep(GV.VelocyMoveY, targetY, Time.deltaTime * 12f);
        }
    }

    public void OnPointerUp(PointerEventData data)
    {

        tr.localPosition = m_StartPos;
        // A zero offset also resets targets through UpdateVirtualAxes before they are cleared
        // explicitly.
        UpdateVirtualAxes(m_StartPos);
        targetX = 0f;
        targetY = 0f;
        if (JoystickFor == TypeOption.MainHero)
            GV.VelocyMoveX = 0f;
        else
            GV.VelocyShootX = 0f;

        if (JoystickFor == TypeOption.MainHero)
            GV.VelocyMoveY = 0f;
        else
            GV.VelocyShootY = 0f;
        OldPos = Vector3.zero;
    }

    public void OnPointerDown(PointerEventData data)
    {
    }

    void OnDisable()
    {
    }
}
