/*
 * Extension helpers for Unity types: setting alpha on UI images and text, clamping or multiplying
 * vector components, setting or shifting one axis of a transform's position, rotation or scale,
 * and a few array and list helpers for random picks, ends and in-place shuffles. Each Transform
 * helper rebuilds the whole vector or quaternion and assigns it back, since Unity returns these
 * properties as struct copies. The two lerp methods are coroutines that move a transform over time
 * and must be run with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public static class ExtensionMethods
{
    /// <summary>
    /// Color is a struct, so the copy is changed and then written back; assigning c.a alone would
    /// not touch the image.
    /// </summary>
    public static void SetAlpha(this Image p_image, float p_alpha)
    {
        Color c = p_image.color;
        c.a = p_alpha;
        p_image.color = c;
    }

    public static void SetAlpha(this Text p_text, float p_alpha)
    {
        Color c = p_text.color;
        c.a = p_alpha;
        p_text.color = c;
    }

    /// <summary>
    /// Taking the vector by ref lets the clamp change the caller's variable in place.
    /// </summary>
    public static void ClampX(this ref Vector3 p_vector3, float p_min, float p_max)
    {
        p_vector3.x = Mathf.Clamp(p_vector3.x, p_min, p_max);
    }

    public static void ClampY(this ref Vector3 p_vector3, float p_min, float p_max)
    {
        p_vector3.y = Mathf.Clamp(p_vector3.y, p_min, p_max);
    }

    public static void ClampZ(this ref Vector3 p_vector3, float p_min, float p_max)
    {
        p_vector3.z = Mathf.Clamp(p_vector3.z, p_min, p_max);
    }

    /// <summary>
    /// One min and max is applied to all three axes, e.g. (5, -3, 0.5) clamped to 0..1 gives (1, 0,
    /// 0.5).
    /// </summary>
    public static void ClampAll(this ref Vector3 p_vector3, float p_min, float p_max)
    {
        ClampX(ref p_vector3, p_min, p_max);
        ClampY(ref p_vector3, p_min, p_max);
        ClampZ(ref p_vector3, p_min, p_max);
    }

    /// <summary>
    /// Component-wise product; the parameter is a copy, so the caller's vector is unchanged, e.g.
    /// (2,3,4) by (1,0,0.5) returns (2,0,2).
    /// </summary>
    public static Vector3 Multiply(this Vector3 vector3, Vector3 other)
    {
        vector3.x *= other.x;
        vector3.y *= other.y;
        vector3.z *= other.z;

        return vector3;
    }

    public static void SetPosition(this Transform p_transform, float p_x, float p_y, float p_z)
    {
        p_transform.position = new Vector3(p_x, p_y, p_z);
    }

    public static void SetLocalPosition(this Transform p_transform, float p_x, float p_y, float p_z)
    {
        p_transform.localPosition = new Vector3(p_x, p_y, p_z);
    }

    public static void ShiftPosition(this Transform p_transform, float p_x, float p_y, float p_z)
    {
        p_transform.position += new Vector3(p_x, p_y, p_z);
    }

    public static void ShiftLocalPosition(this Transform p_transform, float p_x, float p_y, float p_z)
    {
        p_transform.localPosition += new Vector3(p_x, p_y, p_z);
    }

    /// <summary>
    /// The other two axes are read from the current world position, so only x changes.
    /// </summary>
    public static void SetX(this Transform p_transform, float p_x)
    {
        p_transform.position = new Vector3(p_x, p_transform.position.y, p_transform.position.z);
    }

    public static void SetLocalX(this Transform p_transform, float p_x)
    {
        p_transform.localPosition = new Vector3(p_x, p_transform.localPosition.y, p_transform.localPosition.z);
    }

    public static void SetY(this Transform p_transform, float p_y)
    {
        p_transform.position = new Vector3(p_transform.position.x, p_y, p_transform.position.z);
    }

    public static void SetLocalY(this Transform p_transform, float p_y)
    {
        p_transform.localPosition = new Vector3(p_transform.localPosition.x, p_y, p_transform.localPosition.z);
    }

    public static void SetZ(this Transform p_transform, float p_z)
    {
        p_transform.position = new Vector3(p_transform.position.x, p_transform.position.y, p_z);
    }

    public static void SetLocalZ(this Transform p_transform, float p_z)
    {
        p_transform.localPosition = new Vector3(p_transform.localPosition.x, p_transform.localPosition.y, p_z);
    }

    public static void ShiftX(this Transform p_transform, float p_x)
    {
        p_transform.position += new Vector3(p_x, 0, 0);
    }

    public static void ShiftLocalX(this Transform p_transform, float p_x)
    {
        p_transform.localPosition += new Vector3(p_x, 0, 0);
    }

    public static void ShiftY(this Transform p_transform, float p_y)
    {
        p_transform.position += new Vector3(0, p_y, 0);
    }

    public static void ShiftLocalY(this Transform p_transform, float p_y)
    {
        p_transform.localPosition += new Vector3(0, p_y, 0);
    }

    public static void ShiftZ(this Transform p_transform, float p_z)
    {
        p_transform.position += new Vector3(0, 0, p_z);
    }

    public static void ShiftLocalZ(this Transform p_transform, float p_z)
    {
        p_transform.localPosition += new Vector3(0, 0, p_z);
    }

    /// <summary>
    /// Writes a raw quaternion component, not an angle in degrees, and the other three components
    /// are kept as they are.
    /// </summary>
    public static void SetXRotation(this Transform p_transform, float p_x)
    {
        p_transform.rotation = new Quaternion(p_x, p_transform.rotation.y, p_transform.rotation.z, p_transform.rotation.w);
    }

    public static void SetYRotation(this Transform p_transform, float p_y)
    {
        p_transform.rotation = new Quaternion(p_transform.rotation.x, p_y, p_transform.rotation.z, p_transform.rotation.w);
    }

    public static void SetZRotation(this Transform p_transform, float p_z)
    {
        p_transform.rotation = new Quaternion(p_transform.rotation.x, p_transform.rotation.y, p_z, p_transform.rotation.w);
    }

    public static void SetWRotation(this Transform p_transform, float p_w)
    {
        p_transform.rotation = new Quaternion(p_transform.rotation.x, p_transform.rotation.y, p_transform.rotation.z, p_w);
    }

    /// <summary>
    /// Works on localRotation, so the angles are relative to the parent.
    /// </summary>
    public static void SetRotationEulerAngles(this Transform p_transform, Vector3 p_euler)
    {
        var q = p_transform.localRotation;
        q.eulerAngles = p_euler;
        p_transform.localRotation = q;
    }

    public static void SetXScale(this Transform p_transform, float p_x)
    {
        p_transform.localScale = new Vector3(p_x, p_transform.localScale.y, p_transform.localScale.z);
    }

    public static void SetYScale(this Transform p_transform, float p_y)
    {
        p_transform.localScale = new Vector3(p_transform.localScale.x, p_y, p_transform.localScale.z);
    }

    public static void SetZScale(this Transform p_transform, float p_z)
    {
        p_transform.localScale = new Vector3(p_transform.localScale.x, p_transform.localScale.y, p_z);
    }

    /// <summary>
    /// Returns 1 when the target is on this transform's right, -1 on its left and 0 when it is
    /// straight ahead or behind; e.g. forward (0,0,1) with the target at (1,0,0) gives the cross
    /// product (0,1,0), whose dot with up (0,1,0) is 1.
    /// </summary>
    public static float AngleDir(this Transform trans, Transform target)
    {
        Vector3 perp = Vector3.Cross(trans.forward, target.position - trans.position);
        float dir = Vector3.Dot(perp, trans.up);

        if (dir > 0.0f) {
            return 1.0f;
        } else if (dir < 0.0f) {
            return -1.0f;
        } else {
            return 0.0f;
        }
    }

    public static IEnumerator MoveObjectLerp(this Transform p_transform, Vector3 startPos, Vector3 endPos, float time)
    {
        float i = 0.0f;
        // i grows by deltaTime/time each frame, so it reaches 1 after about `time` seconds.
        float rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // i can pass 1 on the last step, but Vector3.Lerp clamps t to 0..1, so the object ends
            // exactly on endPos.
            p_transform.position = Vector3.Lerp(startPos, endPos, i);
			yield return null;
        }
    }

    /// <summary>
    /// Same as MoveObjectLerp, but in the parent's local space.
    /// </summary>
    public static IEnumerator MoveObjectLerpLocal(this Transform p_transform, Vector3 startPos, Vector3 endPos, float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            p_transform.localPosition = Vector3.Lerp(startPos, endPos, i);
			yield return null;
        }
    }

    //Move a transform up / down in hierarchy by x amounts.
    public static void MoveInHierarchy(this Transform p_transform, int move)
    {
        int index = p_transform.GetSiblingIndex();
        Debug.Log("index = " + index);
        // A positive move pushes the transform later among its siblings and a negative one
        // earlier.
        p_transform.SetSiblingIndex(index + move);
    }

    public static T Random<T>(this T[] values)
    {
        // Random.Range with int arguments excludes the maximum, so any index from 0 to Length - 1
        // can be picked; an empty array gives default(T).
        return values.Length > 0 ? values[UnityEngine.Random.Range(0, values.Length)] : default(T);
    }

    public static T First<T>(this T[] values)
    {
        return values.Length > 0 ? values[0] : default(T);
    }

    public static T Last<T>(this T[] values)
    {
        return values.Length > 0 ? values[values.Length - 1] : default(T);
    }

    /// <summary>
    /// Swaps each slot with a random slot from itself to the end, e.g. at i = 2 of 5 the index is
    /// 2, 3 or 4, so values already placed stay put.
    /// </summary>
    public static void Shuffle<T>(this T[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            T t = values[i];
            int randomIndex = UnityEngine.Random.Range(i, values.Length);
            values[i] = values[randomIndex];
            values[randomIndex] = t;
        }
    }


    /// <summary>
    /// Same as the array versions, using Count; an empty list gives default(T).
    /// </summary>
    public static T Random<T>(this List<T> values)
    {
        return values.Count > 0 ? values[UnityEngine.Random.Range(0, values.Count)] : default(T);
    }

    public static T First<T>(this List<T> values)
    {
        return values.Count > 0 ? values[0] : default(T);
    }

    public static T Last<T>(this List<T> values)
    {
        return values.Count > 0 ? values[values.Count - 1] : default(T);
    }

    public static void Shuffle<T>(this List<T> values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            T t = values[i];
            int randomIndex = UnityEngine.Random.Range(i, values.Count);
            values[i] = values[randomIndex];
            values[randomIndex] = t;
        }
    }
}
