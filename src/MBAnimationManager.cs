/*
 * Runs one timed animation on a Unity component, one step per call to Update, which reads
 * Time.deltaTime so it is meant to be called once a frame. MBAniParam holds a start or end pose:
 * position, rotation, scale, color and parent. The main constructor copies two poses and sets a
 * flag in p_aniFactor for each attribute that differs between them, plus a camera flag when the
 * component is itself a Camera. Update turns elapsed time into a 0–1 factor, may reshape it with a
 * cosine curve, and applies it to each flagged attribute. A negative p_time acts as a start delay,
 * which Reset restores.
 */
using UnityEngine;

/// <summary>
/// Arguments a constructor does not take default to zero translation, identity rotation, unit
/// scale, white and no parent.
/// </summary>
public class MBAniParam
{
    public Vector3    vTranslate;
    public Quaternion qRotate;
    public Vector3    vScale;
    public Color      m_Color;
    public GameObject objParent;

    public MBAniParam()
    {
        vTranslate = Vector3.zero;
        qRotate = Quaternion.identity;
        vScale = Vector3.one;
        m_Color = Color.white;
        objParent = null;
    }

    public MBAniParam(Vector3 _translate)
    {
        vTranslate = _translate;
        qRotate = Quaternion.identity;
        vScale = Vector3.one;
        m_Color = Color.white;
        objParent = null;
    }

    public MBAniParam(Vector3 _translate, Quaternion _rotate)
    {
        vTranslate = _translate;
        qRotate = _rotate;
        vScale = Vector3.one;
        m_Color = Color.white;
        objParent = null;
    }

    public MBAniParam(Vector3 _translate, Quaternion _rotate, Vector3 _scale)
    {
        vTranslate = _translate;
        qRotate = _rotate;
        vScale = _scale;
        m_Color = Color.white;
        objParent = null;
    }

    public MBAniParam(Vector3 _translate, Quaternion _rotate, Vector3 _scale, GameObject _parent)
    {
        vTranslate = _translate;
        qRotate = _rotate;
        vScale = _scale;
        m_Color = Color.white;
        objParent = _parent;
    }

    public MBAniParam(Vector3 _translate, Quaternion _rotate, Vector3 _scale, Color _color, GameObject _parent)
    {
        vTranslate = _translate;
        qRotate = _rotate;
        vScale = _scale;
        m_Color = _color;
        objParent = _parent;
    }

    /// <summary>
    /// Vector3, Quaternion and Color are structs, so the copy has its own values, but objParent
    /// still refers to the same GameObject.
    /// </summary>
    public MBAniParam(MBAniParam aniParam)
    {
        vTranslate = aniParam.vTranslate;
        qRotate = aniParam.qRotate;
        vScale = aniParam.vScale;
        m_Color = aniParam.m_Color;
        objParent = aniParam.objParent;
    }
}

public class MBAnimationManager
{
    MBAniParam p_beginFactor = new MBAniParam();
    MBAniParam p_endFactor = new MBAniParam();

    float       p_timeDuration;
    float       p_time;
    MB_ANI_MOVE p_type;

    Component   p_component = null;

    float      p_timeReserved;
    Vector3    p_axisRotation;
    float      p_degreeRotation;

    MB_ANI_ATTRIB p_aniFactor;
    MB_ANI_PARAM p_aniParam;

    /// <summary>
    /// Spins the component about its own position by a fixed angle on every Update call, so the
    /// speed depends on frame rate; only the DECREASE move type shrinks that angle over the
    /// duration.
    /// </summary>
    public MBAnimationManager( Component comp, Vector3 axis, float degree, float timeReserved, float timeDuration, MB_ANI_MOVE type )
    {
        p_aniFactor = MB_ANI_ATTRIB.ROTATESELF;

        p_axisRotation = axis;
        p_degreeRotation = degree;
        p_timeDuration = timeDuration;
        p_type = type;
        p_aniParam = MB_ANI_PARAM.NONE;
        p_component = comp;

        p_timeReserved = timeReserved;
        // Example: timeReserved 0.5 gives p_time -0.5, so Update waits half a second before it
        // touches the component.
        p_time = -p_timeReserved;
    }

    /// <summary>
    /// Fixes the move type to LINEAR and sets only the TRANSLATE flag; both poses stay as the field
    /// initializers made them.
    /// </summary>
    public MBAnimationManager(Component compBegin, Component compEnd, float timeReserved, float timeDuration)
    {
        p_aniFactor = MB_ANI_ATTRIB.TRANSLATE;
        p_timeDuration = timeDuration;
        p_type = MB_ANI_MOVE.LINEAR;
        p_component = compBegin;

        p_timeReserved = timeReserved;
        p_time = -p_timeReserved;
    }

    public MBAnimationManager(Component comp, MBAniParam beginFactor, MBAniParam endFactor, float timeReserved, float timeDuration, MB_ANI_MOVE type, MB_ANI_PARAM param)
    {
        p_aniFactor = MB_ANI_ATTRIB.NONE;

        p_beginFactor = new MBAniParam(beginFactor);
        p_endFactor = new MBAniParam(endFactor);

        // Only attributes that differ are animated, so an unchanged property is left free for
        // other code. ALPHA_NGUI is set when any color channel differs, but Update applies only
        // the alpha channel.
        if (p_beginFactor.vTranslate != p_endFactor.vTranslate)
            p_aniFactor |= MB_ANI_ATTRIB.TRANSLATE;
        if (p_beginFactor.qRotate != p_endFactor.qRotate)
            p_aniFactor |= MB_ANI_ATTRIB.ROTATE;
        if (p_beginFactor.vScale != p_endFactor.vScale)
            p_aniFactor |= MB_ANI_ATTRIB.SCALE;
        if (p_beginFactor.m_Color != p_endFactor.m_Color)
            p_aniFactor |= MB_ANI_ATTRIB.ALPHA_NGUI;

        p_timeDuration = timeDuration;
        p_type = type;
        p_component = comp;

        // Both checks need the passed component to be the Camera itself, not another component on
        // a camera object.
        if (IsOrthoCamera(p_component))
            p_aniFactor |= MB_ANI_ATTRIB.ORTHOCAMERA;
        else if (IsPerspectiveCamera(p_component))
            p_aniFactor |= MB_ANI_ATTRIB.PERSPECTIVECAMERA;
        
        p_aniParam = param;
        p_timeReserved = timeReserved;
        p_time = -p_timeReserved;
    }
    
    /// <summary>
    /// Returns true while the animation is waiting or running, and false on the frame it finishes.
    /// </summary>
    public bool Update()
    {
        // During the start delay, and whenever no component is set, nothing is changed; only time
        // advances.
        if (p_component == null || p_time < 0)
        {
            p_time += Time.deltaTime;
            return true;
        }

        bool IsUpdateOn = true;
        float factor;
        // LOOP runs the factor up from 0 to 1 and back to 0. Example with a duration of 2: at time
        // 0.5 the factor is 0.5, and at time 1.5 it is 1 - 0.5/1 = 0.5. It ends at 0, so the
        // component returns to its begin pose.
        if ( (p_aniParam & MB_ANI_PARAM.LOOP) == MB_ANI_PARAM.LOOP )
        {
            float halfTime = p_timeDuration / 2.0f;
            if (p_time < halfTime)
                factor = p_time / halfTime;
            else if (p_time < p_timeDuration)
                factor = 1.0f - ( (p_time - halfTime) / halfTime );
            else
            {
                factor = 0.0f;
                IsUpdateOn = false;
            }
        }
        else
        {
            // Without LOOP the last frame uses exactly 1, so the component lands on its end pose.
            if (p_time < p_timeDuration)
                factor = p_time / p_timeDuration;
            else
            {
                factor = 1.0f;
                IsUpdateOn = false;
            }
        }
        

        if (p_type == MB_ANI_MOVE.TRIGONAL)
        {
            // Ease in and out: a factor of 0.5 stays 0.5, and 0.25 becomes about 0.146.
            factor = 1.0f - ((Mathf.Cos(Mathf.PI * factor) + 1.0f) / 2.0f);
        }
        else if (p_type == MB_ANI_MOVE.TRIGONALHALF)
        {
            // Ease in only: a factor of 0.5 becomes about 0.293, and 1 stays 1.
            factor = 1.0f - (Mathf.Cos((Mathf.PI / 2) * factor));
        }

        Vector3 posTemp = Vector3.zero;

        if ((p_aniFactor & MB_ANI_ATTRIB.TRANSLATE) == MB_ANI_ATTRIB.TRANSLATE)
        {
            // The position before this frame's move is kept so that ROLLING can measure how far
            // the object moved.
            Vector3 currentPos = p_component.transform.position;
            switch(p_type)
            {
            case MB_ANI_MOVE.LINEAR:
            case MB_ANI_MOVE.TRIGONAL:
            case MB_ANI_MOVE.TRIGONALHALF:
                // Any move type not listed in this switch, such as DECREASE, leaves posTemp at
                // zero.
                posTemp = p_beginFactor.vTranslate * (1.0f - factor) + p_endFactor.vTranslate * factor;
                break;
            case MB_ANI_MOVE.SLERP:
                // Slerp on positions interpolates both the direction and the length of the vectors
                // from the world origin.
                posTemp = Vector3.Slerp(p_beginFactor.vTranslate, p_endFactor.vTranslate, factor);
                break;
            }
            
            if( (p_aniParam & MB_ANI_PARAM.LOCALPOS) == MB_ANI_PARAM.LOCALPOS )
                p_component.transform.localPosition = posTemp;
            else
                p_component.transform.position = posTemp;

            if( (p_aniParam & MB_ANI_PARAM.ROLLING) == MB_ANI_PARAM.ROLLING )
            {
                // The displacement uses world positions even when LOCALPOS is set. The object
                // turns about an axis perpendicular to both its motion and -Z, by 50 degrees per
                // unit moved, so it appears to roll. RotateAround about its own position leaves
                // that position unchanged.
                posTemp = p_component.transform.position;
                Vector3 normal = posTemp - currentPos;
                Vector3 axis = Vector3.Cross(new Vector3(0, 0, -1), normal);
                p_component.gameObject.transform.RotateAround(posTemp, axis, normal.magnitude * 50f);
            }
        }

        // ROLLING skips the interpolated rotation, so it cannot overwrite the spin that rolling
        // applied.
        if ((p_aniFactor & MB_ANI_ATTRIB.ROTATE) == MB_ANI_ATTRIB.ROTATE
            && (p_aniParam & MB_ANI_PARAM.ROLLING) != MB_ANI_PARAM.ROLLING)
        {
            Quaternion quatTemp;
            if (p_type == MB_ANI_MOVE.TRIGONALHALF)
            {
                quatTemp = Quaternion.Lerp(p_beginFactor.qRotate, p_endFactor.qRotate, factor);
            }
            else
            {
                quatTemp = Quaternion.Slerp(p_beginFactor.qRotate, p_endFactor.qRotate, factor);
            }

            if( (p_aniParam & MB_ANI_PARAM.LOCALROT) == MB_ANI_PARAM.LOCALROT )
                p_component.transform.localRotation = quatTemp;
            else
                p_component.transform.rotation = quatTemp;
        }

        if ((p_aniFactor & MB_ANI_ATTRIB.ROTATESELF) == MB_ANI_ATTRIB.ROTATESELF)
        {
            // DECREASE example: with 10 degrees and a factor of 0.75, this call turns the object
            // by 2.5 degrees.
            float degree = p_degreeRotation;

            if (p_type == MB_ANI_MOVE.DECREASE)
            {
                degree = degree * (1.0f - factor);
            }
            
            p_component.transform.RotateAround(p_component.transform.position, p_axisRotation, degree);
        }

        if ((p_aniFactor & MB_ANI_ATTRIB.SCALE) == MB_ANI_ATTRIB.SCALE)
        {
            // For cameras, the x component of vScale is used as the orthographic size or as the
            // field of view.
            if ((p_aniFactor & MB_ANI_ATTRIB.ORTHOCAMERA) == MB_ANI_ATTRIB.ORTHOCAMERA)
            {
                p_component.GetComponent<Camera>().orthographicSize = p_beginFactor.vScale.x * (1.0f - factor) + p_endFactor.vScale.x * factor;
            }
            else if ((p_aniFactor & MB_ANI_ATTRIB.PERSPECTIVECAMERA) == MB_ANI_ATTRIB.PERSPECTIVECAMERA)
            {
                p_component.GetComponent<Camera>().fieldOfView = p_beginFactor.vScale.x * (1.0f - factor) + p_endFactor.vScale.x * factor;
            }
            else
            {
                float scale = 1.0f;
                switch(p_type)
                {
                case MB_ANI_MOVE.LINEAR:
                case MB_ANI_MOVE.TRIGONAL:
                case MB_ANI_MOVE.TRIGONALHALF:
                    // Only x is used, and it is applied uniformly. Example: x going from 1 to 3
                    // with a factor of 0.5 gives a scale of (2,2,2). Move types not listed here
                    // set the scale to 1.
                    scale = (p_beginFactor.vScale * (1.0f - factor) + p_endFactor.vScale * factor).x;
                    break;
                case MB_ANI_MOVE.SLERP:
                    scale = Vector3.Slerp(p_beginFactor.vScale, p_endFactor.vScale, factor).x;
                    break;
                }
                
                p_component.transform.localScale = Vector3.one * scale;
            }
        }

        if ((p_aniFactor & MB_ANI_ATTRIB.ALPHA_NGUI) == MB_ANI_ATTRIB.ALPHA_NGUI)
        {
            float alpha = p_beginFactor.m_Color.a * (1.0f - factor) + p_endFactor.m_Color.a * factor;
            
            // The alpha is applied only when the object carries an NGUI UIWidget; otherwise it is
            // ignored.
            if( p_component.GetComponent<UIWidget>() != null )
            {
                UIWidget comp = p_component.GetComponent<UIWidget>();
                comp.alpha = alpha;
            }
        }

        // Time advances after the properties are applied, so the first active frame uses a factor
        // of 0.
        p_time += Time.deltaTime;

        // Destroy runs on the finishing frame, but it removes the object only when the DESTROY
        // flag is set.
        if ( !IsUpdateOn )
            Destroy();

        return IsUpdateOn;
    }

    /// <summary>
    /// Restarts the animation from its start delay. A component that Destroy removed is not brought
    /// back.
    /// </summary>
    public void Reset()
    {
        p_time = -p_timeReserved;
    }

    public void Destroy()
    {
        // After the GameObject is removed, p_component is null, so later Update calls take the
        // early branch.
        if ((p_aniParam & MB_ANI_PARAM.DESTROY) == MB_ANI_PARAM.DESTROY)
        {
            GameObject.DestroyImmediate(p_component.gameObject);
            p_component = null;
        }
    }
    
    public bool IsOrthoCamera(Component com)
    {
        // GetComponent looks on the same GameObject, and the result must be the passed component
        // itself.
        if (com.GetComponent<Camera>() == com && com.GetComponent<Camera>().orthographic == true)
        {
            return true;
        }
        return false;
    }

    public bool IsPerspectiveCamera(Component com)
    {
        if (com.GetComponent<Camera>() == com && com.GetComponent<Camera>().orthographic == false)
        {
            return true;
        }
        return false;
    }
}
