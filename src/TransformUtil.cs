/*
 * Extensions that change one component of a Transform's position, scale or Euler rotation. Because
 * position, localPosition and localScale return Vector3 copies, each setter builds a new vector,
 * reading back the other two components, and assigns it whole.
 */
using UnityEngine;

public static class TransformUtil
{

    /// <summary>
    /// 設定 t 所有該 transform相關的資訊
    /// </summary>
    public static void SetTranformLocal(this Transform t, Transform o)
    {
        // Copies o's local position, scale and rotation onto t one axis at a time, nine
        // assignments in all; o.transform is o itself.
        t.SetLocalPositionX(o.transform.localPosition.x);
        t.SetLocalPositionY(o.transform.localPosition.y);
        t.SetLocalPositionZ(o.transform.localPosition.z);

        t.SetLocalScaleX(o.transform.localScale.x);
        t.SetLocalScaleY(o.transform.localScale.y);
        t.SetLocalScaleZ(o.transform.localScale.z);

        t.SetLocalRotationX(o.transform.localEulerAngles.x);
        t.SetLocalRotationY(o.transform.localEulerAngles.y);
        t.SetLocalRotationZ(o.transform.localEulerAngles.z);
    }



    public static void SetPositionX(this Transform t, float x)
    {

        // Works in world space, unlike the Local setters below.
        t.position = new Vector3(x, t.position.y, t.position.z);
    }

    public static void SetPositionY(this Transform t, float y)
    {
        t.position = new Vector3(t.position.x, y, t.position.z);
    }

    public static void SetPositionZ(this Transform t, float z)
    {
        t.position = new Vector3(t.position.x, t.position.y, z);
    }


    public static void SetLocalPositionX(this Transform t, float x)
    {

        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);

    }

    public static void SetLocalPositionY(this Transform t, float y)
    {

        t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);

    }

    public static void SetLocalPositionZ(this Transform t, float z)
    {

        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);

    }

    public static void SetLocalScaleX(this Transform t, float x)
    {

        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
    }

    public static void SetLocalScaleY(this Transform t, float y)
    {

        t.localScale = new Vector3(t.localScale.x, y, t.localScale.z);
    }

    public static void SetLocalScaleZ(this Transform t, float z)
    {

        t.localScale = new Vector3(t.localScale.x, t.localScale.y, z);
    }

    /// <summary>
    /// Sets the local rotation.
    /// </summary>
    public static void SetLocalRotation(this Transform t, float x, float y, float z)
    {
        // Sets all three angles at once, avoiding the read-back that the single-axis setters do.
        t.transform.localRotation = Quaternion.Euler(x, y, z);
    }

    public static void SetLocalRotationX(this Transform t, float x)
    {

        // The other two angles come from localEulerAngles, which Unity normalises to 0–360 and
        // re-derives from the quaternion. So a -90 set earlier reads back as 270, and a triple can
        // change to an equivalent one.
        t.transform.localRotation = Quaternion.Euler(x, t.localEulerAngles.y, t.localEulerAngles.z);
    }

    public static void SetLocalRotationY(this Transform t, float y)
    {
        t.transform.localRotation = Quaternion.Euler(t.localEulerAngles.x, y, t.localEulerAngles.z);
    }

    public static void SetLocalRotationZ(this Transform t, float z)
    {
        t.transform.localRotation = Quaternion.Euler(t.localEulerAngles.x, t.localEulerAngles.y, z);
    }

}
