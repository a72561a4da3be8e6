/*
 * Static helpers that move, rotate, scale and fade GameObjects; most return early when the object
 * is null. Planar placement works in the XY plane. GetAngle and GetDistance measure from one point
 * to another, and MoveByAngle steps along a heading in degrees; SetPosAround and RotateAround
 * combine these to place or orbit an object around a centre. A camera shake is driven by setQuake
 * plus a per-frame DoQuake call, which share nQuake and nQuakePower.
 */
using UnityEngine;

public class xMaster
{
    /// <summary>
    /// Scratch values for GetDistance and GetAngle; each call assigns them before reading, so they
    /// carry no meaning between calls.
    /// </summary>
    private static float x1;
    private static float x2;
    private static float y1;
    private static float y2;
    private static float dx;
    private static float dy;
    private static float radian;
    private static float degree;

    ///////////////////////////////////////////////////////////////////////////
    //
    //  오브젝트 위치시키기
    //
    ///////////////////////////////////////////////////////////////////////////

    //   obj to 와 from 위치 동일하게 하기
    public static void setPosX(GameObject to, GameObject from)
    {
        // Copies only the local x of from into to; the y and z of to are kept.
        to.transform.localPosition = new Vector3(from.transform.localPosition.x, to.transform.localPosition.y, to.transform.localPosition.z);
    }

    public static void setPosY(GameObject to, GameObject from)
    {
        to.transform.localPosition = new Vector3(to.transform.localPosition.x, from.transform.localPosition.y, to.transform.localPosition.z);
    }

    public static void setPosZ(GameObject to, GameObject from)
    {
        to.transform.localPosition = new Vector3(to.transform.localPosition.x, to.transform.localPosition.y, from.transform.localPosition.z);
    }

    // 월드ㆍ로컬 위치 설정하기
    public static void setPosXw(GameObject obj, float x)
    {
        // The w variants set world position; the plain float overloads set local position.
        obj.transform.position = new Vector3(x, obj.transform.position.y, obj.transform.position.z);
    }
    
    public static void setPosYw(GameObject obj, float y)
    {
        obj.transform.position = new Vector3(obj.transform.position.x, y, obj.transform.position.z);
    }

    public static void setPosZw(GameObject obj, float z)
    {
        obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, z);
    }

    public static void setPosX(GameObject obj, float x)
    {
        obj.transform.localPosition = new Vector3(x, obj.transform.localPosition.y, obj.transform.localPosition.z);
    }

    public static void setPosY(GameObject obj, float y)
    {
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, y, obj.transform.localPosition.z);
    }
    
    public static void setPosZ(GameObject obj, float z)
    {
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, z);
    }

    // 타겟을 기준으로 떨어진 거리와 각도
    public static void SetPosAround(GameObject obj, GameObject center,float distance, float angle)
    {			
        if (obj == null)
        {
            return;
        }

        // Only obj is checked for null, so center must exist. Places obj at center's world
        // position, then moves it distance units along angle degrees.
        obj.transform.position = center.transform.position;
        MoveByAngle(obj, angle, distance);
    }

	// 정교한 위치시키기
    public static void SetPos(GameObject obj, GameObject target)
    {
        if (obj == null)
        {
            return;
        }

        // Copies the world position; target is not checked for null.
        obj.transform.position = target.transform.position;
    }

    public static void SetPos(GameObject obj, Vector3 pos)
    {
        if (obj == null)
        {
            return;
        }    

        obj.transform.position = pos;
    }

    public static void SetPos(GameObject obj, float x, float y, float z)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.position = new Vector3(x, y, z);
    }

    public static void SetScale(GameObject obj, float x, float y, float z)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.localScale = new Vector3(x, y, z);
    }

    public static void SetScale(GameObject obj, Vector3 size)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.localScale = size;
    }

    public static float nQuake=0;
    public static float nQuakePower=1.0f;
    public static void setQuake(int num)
    {
        setQuake(num, 1f);
    }
    public static void setQuake(int num, float power)
    {
        nQuakePower = power;

        // Each unit of num gives 6 frames of shaking at 60 fps: setQuake(2) sets nQuake to 12,
        // which DoQuake drains at 60 per second, in about 0.2 seconds.
        nQuake = 6 * num;
    }
    public static void DoQuake()
    {				
        // Has effect only when called once per frame while nQuake is positive.
        if (nQuake > 0)
        {
            nQuake -= (Time.deltaTime*60.0f);
            
            if(nQuake < 0)
            {
                nQuake = 0;
            }

            // The offset follows the sine of the falling counter, so its sign changes as nQuake
            // drops by about 1 a frame. It is scaled by power and deltaTime and applied along the
            // main camera's local x axis.
            Camera.main.transform.Translate(new Vector3(nQuakePower * Mathf.Sin(nQuake) * Time.deltaTime, 0,0));	    
        }
    }

    /// 오브젝트 각도 강제 회전
    public static void SetAngle(GameObject obj, float x, float y, float z)
    {
        if (obj == null)
        {
            return;
        }

        // Rotates by the difference between the requested and current Euler angles through Rotate
        // in local space, rather than assigning the angles.
        obj.transform.Rotate(new Vector3(x - obj.transform.eulerAngles.x, y - obj.transform.eulerAngles.y, z - obj.transform.eulerAngles.z));
    }
    
    /// 오브젝트 각도 강제 회전
    public static void SetAngle(GameObject obj, Vector3 angle)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.Rotate(new Vector3(angle.x - obj.transform.eulerAngles.x, angle.y - obj.transform.eulerAngles.y, angle.z - obj.transform.eulerAngles.z));
    }

	public static void AddScale(GameObject obj, Vector3 v)
	{
		if (obj == null)
		{
			return;
		}
		
		obj.transform.localScale += v;
	}
	
	public static void AddScale(GameObject obj, float x, float y, float z)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.localScale += new Vector3(x, y, z);
    }

    public static void AddScaleX(GameObject obj, float x)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.localScale += new Vector3(x, 0, 0);
    }

    public static void AddScaleY(GameObject obj, float y)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.localScale += new Vector3(0, y, 0);
    }

    public static void AddScaleZ(GameObject obj, float z)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.localScale += new Vector3(0, 0, z);
    }

    // 타겟의 기준으로 이동
    public static void MoveLocal(GameObject obj, float x, float y, float z) {
        if (obj == null)
        {
            return;
        }
        obj.transform.Translate(new Vector3(x, y, z), Space.Self);
    }

    public static void Move(GameObject obj, float x, float y, float z)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.Translate(new Vector3(x, y, z), Space.World);
    }

	public static void Scale(GameObject obj, float x, float y, float z)
	{
		if (obj == null)
		{
			return;
		}

		// Adds to the scale like AddScale; it does not set it.
		obj.transform.localScale += new Vector3(x, y, z);
	}

    public static void Rotate(GameObject obj, float x, float y, float z, Space space)
    {
        if (obj == null)
        {
            return;
        }

        obj.transform.Rotate(new Vector3(x, y, z), space);
    }

    public static void RotateAround(GameObject obj, float x, float y, float z, float angle)
    {
        if (obj == null)
        {
            return;
        }

        // Orbits by angle degrees around (x, y) and keeps the XY distance. For an object rotated
        // only about z at (1, 0) with centre (0, 0) and angle 90, curAngle is 0 and distance 1, so
        // it ends at (0, 1) with z taken from the given centre.
        float curAngle = GetAngle(new Vector3(x, y, z), new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z));
        float distance = GetDistance(obj, new Vector3(x, y, z));
        obj.transform.position = new Vector3(x, y, z);
        MoveByAngle(obj, angle + curAngle, distance);
    }

    public static void RotateZero(Object obj)
    {
        if (obj == null)
        {
            return; 
        }

        GameObject real = obj as GameObject;
        // Sets the world rotation to identity; obj must be a GameObject.
        real.transform.rotation = Quaternion.identity;
    }

    public static void MoveByAngle(GameObject obj, float angle, float distance)
    {
        if (obj == null)
        {
            return;
        }

        // Zeroes the z rotation, turns to angle, steps distance along local x, then undoes both
        // turns, so only the position changes. For an object rotated only about z, angle 90 and
        // distance 2 move it 2 units up the y axis.
        float curAngle = obj.transform.eulerAngles.z;

        obj.transform.Rotate(new Vector3(0, 0, -curAngle));
        obj.transform.Rotate(new Vector3(0, 0, angle));
        obj.transform.Translate(new Vector3(distance, 0, 0), Space.Self);
        obj.transform.Rotate(new Vector3(0, 0, -angle));
        obj.transform.Rotate(new Vector3(0, 0, curAngle));
    }

    public static float GetDistance(GameObject src, Vector3 dst)
    {
        if (src == null)
        {
            return 0;
        }

        x1 = src.transform.position.x; x2 = dst.x;
        y1 = src.transform.position.y; y2 = dst.y;

        // Distance in the XY plane only; z is ignored, and a null src gives 0.
        return Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    public static float GetDistance(GameObject src, GameObject dst)
    {
        if (src == null)
        {
            return 0;
        }

        if (dst == null)
        {
            return 0;
        }

        x1 = src.transform.position.x; x2 = dst.transform.position.x;
        y1 = src.transform.position.y; y2 = dst.transform.position.y;

        return Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    public static float GetAngle(Vector3 center, Vector3 dst)
    {
        x1 = center.x; x2 = dst.x;
        y1 = center.y; y2 = dst.y;

        dx = x2 - x1;
        dy = y2 - y1;
        radian = Mathf.Atan2(dy, dx);
        // Atan2 gives radians in -π..π, which are converted to degrees: from (0, 0), a point at
        // (0, 1) gives 90 and one at (-1, 0) gives 180.
        degree = radian * 180.0f / Mathf.PI;
        return degree;
    }

    public static float GetAngle(GameObject center, Vector3 dst)
    {
        // A null centre returns 0, the same value as a target lying straight along +x.
        if (center == null)
        {
            return 0.0f;
        }

        x1 = center.transform.position.x; x2 = dst.x;
        y1 = center.transform.position.y; y2 = dst.y;

        dx = x2 - x1;
        dy = y2 - y1;
        radian = Mathf.Atan2(dy, dx);
        degree = radian * 180.0f / Mathf.PI;
        return degree;
    }

    public static float GetAngle(GameObject center, GameObject dst)
    {
        if (center == null)
        {
            return 0.0f;
        }

        if (dst == null)
        {
            return 0.0f;
        }

        if (center != null)
            x1 = center.transform.position.x;

        if (dst != null)
            x2 = dst.transform.position.x;

        if (center != null)
            y1 = center.transform.position.y;

        if (dst != null)
            y2 = dst.transform.position.y;

        dx = x2 - x1;
        dy = y2 - y1;
        radian = Mathf.Atan2(dy, dx);
        degree = radian * 180.0f / Mathf.PI;
        return degree;
    }

    public static float GetAlphaDirect(GameObject obj)
    {
        if (obj == null)
        {
            // A null object reports full opacity; otherwise the object must have a SpriteRenderer.
            return 1.0f;
        }

        return obj.GetComponent<SpriteRenderer>().color.a;
    }

    public static void SetAlphaDirect(GameObject obj, float alpha)
    {
        if (obj == null)
        {
            return;
        }

        Color c = obj.GetComponent<SpriteRenderer>().color;
        obj.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, alpha);
    }

    public static void AddAlphaDirect(GameObject obj, float alpha)
    {
        if (obj == null)
        {
            return;
        }

        Color c = obj.GetComponent<SpriteRenderer>().color;
        // The sum is not clamped, so repeated calls can take alpha below 0 or above 1.
        obj.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, c.a + alpha);
    }
}
