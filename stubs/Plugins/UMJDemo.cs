// Stands in for the UMJ mobile joystick asset (a third-party on-screen joystick and buttons), fed by the host.
using UnityEngine;

public class UMJDemo_Joystick : MonoBehaviour
{
    public float JSK_TouchForce;
    public Vector2 JSK_DirectionNormalized;
}

public class UMJDemo_Button : MonoBehaviour
{
    int pressedFrame = -1;
    public bool Pressed => pressedFrame == Time.frameCount;
    public void Press() => pressedFrame = Time.frameCount + 1;
}
