/*
 * Adds to an NGUI texture widget a switchable replacement material and a blur drawn through pooled
 * render textures. It also provides static helpers that layer two textures or read a render
 * texture back into a Texture2D, plus a curve type that follows a path in a rotated local frame.
 * The serialized isGray and isBlur flags are applied in OnStart; at runtime the IsGray and IsBlur
 * setters call the matching Set or Close method. SetBlur snapshots the current texture into
 * blurSource, points mainTexture at blurRT and runs Blur, which downsamples and ping-pongs through
 * temporaries; CloseBlur releases both and restores orignalTexture. LocalAxisCurve maps each curve
 * point through a child of a pivot GameObject aimed at the target.
 */
using UnityEngine;
using System;

/// <summary>
/// Picks the pass of the combine material: Cover uses pass 0 and Cutdown pass 1; Invalid makes
/// CombineTexture return null.
/// </summary>
public enum eTextureCombineType
{
	Invalid=-1,
	/// <summary>
	/// 覆盖式，类似发光
	/// </summary>
	Cover,
	/// <summary>
	/// 扣掉式, 类似蒙板
	/// </summary>
	Cutdown,
}

/// <summary>
/// Chooses how CombineTexture computes the UV area passed to the shader; Invalid leaves the area
/// all zero.
/// </summary>
public enum eTextureAdaptiveType
{
	Invalid=-1,
	/// <summary>
	/// 自动适应目标图片
	/// </summary>
	FitTarget,
	/// <summary>
	/// 自动适应大小正常比例
	/// </summary>
	NativeSize,
	/// <summary>
	/// 自定义使用范围区域，xy表示左下角坐标uv，zw表示右上角坐标uv
	/// </summary>
	CustomTargetArea,
}

/// <summary>
/// UIImage显示不透明处理
/// </summary>
public class UITextureEx : UITexture
{
	/// <summary>
	/// Created by the first CombineTexture call and shared by every later one.
	/// </summary>
	private static Material combineTextureMaterial = null;

    /// <summary>
    /// Serialized so the state can be set in the inspector; OnStart applies it.
    /// </summary>
    [SerializeField] protected bool isGray;
    protected UIPanel panelObj = null;
    protected static Material sharedGrayMaterial = null;
    /// <summary>
    /// Set while the tint material is active; the material getter returns it instead of the base
    /// material.
    /// </summary>
    protected Material grayMaterial = null;


    [SerializeField] protected bool isBlur = false;
    protected static Material sharedBlurMaterial = null;
    protected Material blurMaterial = null;
    /// <summary>
    /// Temporary texture shown as mainTexture while blurred; held until CloseBlur releases it.
    /// </summary>
    protected RenderTexture blurRT = null;
    /// <summary>
    /// Unblurred copy of the texture, kept so Blur can run again from the same source.
    /// </summary>
    protected RenderTexture blurSource = null;
    /// <summary>
    /// Texture that CloseBlur puts back into mainTexture.
    /// </summary>
    protected Texture orignalTexture;
    /// <summary>
    /// Each step halves the width and height of the blur buffers; 2 gives quarter size.
    /// </summary>
    [SerializeField, HideInInspector]
    public int DownSampleNum = 2;
    [SerializeField, HideInInspector]
    public float BlurSpreadSize = 3;
    /// <summary>
    /// Number of times Blur runs the pair of passes 1 and 2 on the small buffer.
    /// </summary>
    [SerializeField, HideInInspector]
    public int BlurIterations = 3;


    public bool IsGray
    {
        get { return isGray; }
        set
        {
            // Outside play mode only the flag is stored. In play mode a change calls SetGray or
            // CloseGray, and setting the same value does nothing.
            if (Application.isPlaying)
            {
                if (isGray != value)
                {
                    if (value)
                    {
                        SetGray();                        
                    }
                    else
                    {
                        CloseGray();
                        // CloseGray does not restart the panel itself, so the restart is done
                        // here.
                        RefreshPanel(this.gameObject);
                    }
                }
            }            
            isGray = value;
        }
    }

    public bool IsBlur
    {
        get { return isBlur; }
        set
        {
            if (Application.isPlaying)
            {
                if (isBlur != value)
                {
                    if (value)
                    {
                        SetBlur();
                    }
                    else
                    {
                        // CloseBlur does not restart the panel itself, so the restart is done
                        // here.
                        CloseBlur();
                        RefreshPanel(this.gameObject);
                    }
                }
            }
            isBlur = value;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // The shared blur material is made up front here, and again in SetBlur if it is still
        // missing.
        if (sharedBlurMaterial == null)
            sharedBlurMaterial = new Material(Shader.Find("Unlit/NGUI_GaussianBlur"))
            {
                hideFlags = HideFlags.HideAndDontSave,
                mainTexture = mainTexture,
            };
    }

    protected override void OnStart()
    {
        base.OnStart();
        mOnRender = OnRender;

        // Recorded before the flags are applied, so CloseBlur can restore it.
        orignalTexture = mainTexture;
        if (isGray)
        {
            SetGray();
        }

        if (isBlur)
        {
            SetBlur();
        }
    }

    public override Material material
    {
        get
        {
            if (grayMaterial != null)
            {
                    return grayMaterial;
            }
            return base.material;
        }
    }

    /// <summary>
    /// 设置灰度属性
    /// </summary>
    public void SetGray()
    {
        if (sharedGrayMaterial == null)
            sharedGrayMaterial = new Material(Shader.Find("Unlit/NGUI_TintColor"))
            {
                hideFlags = HideFlags.HideAndDontSave,
                mainTexture = mainTexture
            };
        grayMaterial = sharedGrayMaterial;
        // Assigned to the base material as well as returned by the getter override.
        base.material = grayMaterial;
        isGray = true;
        RefreshPanel(this.gameObject);
    }

    /// <summary>
    /// 注意坐标的背光材质里可能没有alpha值通道，因此把背光色的alpha值不要去靠近0
    /// </summary>
    /// <param name="color"></param>
    public void TintColor(Color color)
    {
        this.SetGray();
        this.color = color;
    }

    /// <summary>
    /// 设置模糊属性
    /// </summary>
    public void SetBlur()
    {
        // Blurring again returns the last blur's temporaries and starts from the unblurred texture.
        if (blurRT != null && mainTexture == blurRT)
            CloseBlur();
        // Taken after CloseBlur may have restored the texture, so blurRT is never recorded as the
        // original.
        orignalTexture = mainTexture;

        if (sharedBlurMaterial == null)
            sharedBlurMaterial = new Material(Shader.Find("Unlit/NGUI_GaussianBlur"))
            {
                hideFlags = HideFlags.HideAndDontSave,
                mainTexture = mainTexture
            };
        blurMaterial = sharedBlurMaterial;



        if (mainTexture != null)
        {
            // Both temporaries match the full texture size. blurSource is a snapshot, so later
            // changes to the original texture are not seen by Refrash.
            blurRT = RenderTexture.GetTemporary(mainTexture.width, mainTexture.height, 0);
            blurRT.filterMode = FilterMode.Bilinear;
            blurSource = RenderTexture.GetTemporary(mainTexture.width, mainTexture.height, 0);
            blurSource.filterMode = FilterMode.Bilinear;
            Graphics.Blit(mainTexture, blurSource);

            // mainTexture switches to blurRT before Blur fills it.
            mainTexture = blurRT;

            Blur();
        }
        // Without a texture, only the flag and the material are set and nothing is allocated.
        isBlur = true;
    }

    /// <summary>
    /// 设置可见(image的大小设置为1*1,可看到,设置为0*0,不可见)
    /// </summary>
    /// <param name="isVisible"></param>
    public void SetVisible(bool isVisible)
    {
        if (isVisible)
        {
            this.transform.localScale = Vector3.one;
        }
        else
        {
            this.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// 设置可交互
    /// </summary>
    /// <param name="isEnabled"></param>
    public void SetEnabled(bool isEnabled)
    {
        // Enabling turns the BoxCollider, if any, back on and clears both gray and blur through
        // SetNormal; disabling turns it off and applies SetGray.
        if (isEnabled)
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = true;
            }

            SetNormal();
        }
        else
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = false;
            }

            SetGray();
        }
    }

    /// <summary>
    /// 还原Texture
    /// </summary>
    public void SetNormal()
    {
        // Clears both states; with no blur active, CloseBlur still writes orignalTexture back to
        // mainTexture.
        CloseGray();
        CloseBlur();
        RefreshPanel(this.gameObject);
    }

    /// <summary>
    /// 关闭灰度
    /// </summary>
    void CloseGray()
    {
        grayMaterial = null;
        isGray = false;
        // Clears the material that SetGray assigned through the base property.
        material = null;
    }

    /// <summary>
    /// 关闭模糊
    /// </summary>
    void CloseBlur()
    {
        blurMaterial = null;
        isBlur = false;
        // Both temporaries are released and their fields nulled, so a second call leaves them
        // alone.
        if (blurRT != null)
        {
            RenderTexture.ReleaseTemporary(blurRT);
            blurRT = null;
        }
        if (blurSource != null)
        {
            RenderTexture.ReleaseTemporary(blurSource);
            blurSource = null;
        }

        // Puts the unblurred texture back even if no blur was active.
        mainTexture = orignalTexture;
    }

    /// <summary>
    /// 这个方法必须绑定
    /// </summary>
    /// <param name="mat"></param>
    void OnRender(Material mat)
    {
    }

    /// <summary>
    /// Returns the blur's temporaries with the widget.
    /// </summary>
    void OnDestroy()
    {
        CloseBlur();
    }

    void Blur()
    {
        // Does nothing until SetBlur has set the material and taken the snapshot.
        if (blurMaterial == null || blurSource == null)
        {
            return;
        }
        // bias = 1 / 2^DownSampleNum; with DownSampleNum 2 and BlurSpreadSize 3, bias is 0.25 and
        // _DownSampleValue is 0.75.
        float bias = 1.0f / (1 << DownSampleNum);
        blurMaterial.SetFloat("_DownSampleValue", BlurSpreadSize * bias);//进行参数传递给Shader用来计算

        // Downsampled size by bit shift: a 512×256 source with DownSampleNum 2 gives 128×64.
        int rtW = blurSource.width >> DownSampleNum;
        int rtH = blurSource.height >> DownSampleNum;
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);
        buffer.filterMode = FilterMode.Bilinear;

        // Pass 0 draws the full-size source into the small buffer.
        Graphics.Blit(blurSource, buffer, blurMaterial, 0);

        // Each iteration runs pass 1 then pass 2 and raises _DownSampleValue by one per iteration
        // (0.75, 1.75, 2.75 for three iterations). Each new buffer replaces the old one, which
        // goes straight back to the pool.
        for (int i = 0; i < BlurIterations; i++)
        {
            blurMaterial.SetFloat("_DownSampleValue", BlurSpreadSize * bias + i);

            //vert hor
            RenderTexture buffer1 = RenderTexture.GetTemporary(rtW, rtH, 0);
            Graphics.Blit(buffer, buffer1, blurMaterial, 1);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer1;


            buffer1 = RenderTexture.GetTemporary(rtW, rtH, 0);
            Graphics.Blit(buffer, buffer1, blurMaterial, 2);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer1;
        }

        // The final blit scales the small result up into blurRT. The last buffer is then released,
        // so only blurRT and blurSource stay held.
        Graphics.Blit(buffer, blurRT);
        RenderTexture.ReleaseTemporary(buffer);

        mainTexture = blurRT;
    }

    public void Refrash()
    {
        // Blurs blurSource again with the current settings; does nothing when the blur is off.
        if (this.isBlur)
        {
            this.Blur();
        }
    }

    /// <summary>
    /// Referesh materials.
    /// </summary>
    void RefreshPanel(GameObject go)
    {
        if (panelObj == null)
        {
            panelObj = NGUITools.FindInParents<UIPanel>(go);
        }

        if (panelObj != null)
        {
            // Disabling and then enabling the panel runs its OnDisable and OnEnable handlers, so
            // it redraws with the current material.
            panelObj.enabled = false;
            panelObj.enabled = true;
        }
    }

#region do BlurEx

	/// <summary>
	/// 扩展了两个图片叠加的方法
	/// </summary>
	/// <param name="self"></param>
	/// <param name="other"></param>
	/// <param name="combineType"></param>
	/// <param name="adaptiveType"></param>
	/// <param name="customArea"></param>
	/// <returns></returns>
	public static Texture CombineTexture(Texture self, Texture other, eTextureCombineType combineType, eTextureAdaptiveType adaptiveType=eTextureAdaptiveType.FitTarget, Vector4 customArea=new Vector4())
	{
		// Returns null when either input is null; otherwise returns a new render texture owned by
		// the caller.
		if(self == null || other == null)
		{
			return null;
		}

		// The mainTexture given here is only the first caller's; Blit supplies self as the source
		// on each call.
		if(combineTextureMaterial == null)
			combineTextureMaterial = new Material(Shader.Find("Unlit/CombineTexture"))
			{
				hideFlags = HideFlags.HideAndDontSave,
				mainTexture = self
			};

		Vector4 uvArea = Vector4.zero;
		// FitTarget covers the whole target with (0, 0, 1, 1).
		if(eTextureAdaptiveType.FitTarget == adaptiveType)
		{
			uvArea.z = 1;
			uvArea.w = 1;
		}
		else if(eTextureAdaptiveType.NativeSize == adaptiveType)
		{
			// NativeSize keeps the other texture's pixel size: the area starts at customArea.xy
			// and extends by the size ratio. A 128×64 texture on a 256×256 target starting at
			// (0.1, 0.2) gives (0.1, 0.2, 0.6, 0.45).
			float w_of_uv = (float)other.width/self.width;
			float h_of_uv = (float)other.height/self.height;
			uvArea.x = customArea.x;
			uvArea.y = customArea.y;
			uvArea.z = uvArea.x + w_of_uv;
			uvArea.w = uvArea.y + h_of_uv;
		}
		else if(eTextureAdaptiveType.CustomTargetArea == adaptiveType)
		{
			uvArea = customArea;
		}

		switch(combineType)
		{
		case eTextureCombineType.Cover:
			return CombineTexture_Cover(self, other, uvArea);
		case eTextureCombineType.Cutdown:
			return CombineTexture_Cutdown(self, other, uvArea);
		default:
			return null;
		}
	}

	private static Texture CombineTexture_Cover(Texture self, Texture coverTexture, Vector4 uvArea = new Vector4())
	{
		if(self == null || coverTexture == null)
		{
			return null;
		}

		// The output matches self's size; the caller must destroy it.
		RenderTexture rt = new RenderTexture(self.width, self.height, 0);
		rt.name = "CombineTexture";

		// The static material's area and texture are overwritten on each call before the blit.
		combineTextureMaterial.SetVector("_UVArea", uvArea);
		combineTextureMaterial.SetTexture("_ParamTexture", coverTexture);
		Graphics.Blit(self, rt, combineTextureMaterial, 0);

		return rt;
	}

	private static Texture CombineTexture_Cutdown(Texture self, Texture cutdownTexture, Vector4 uvArea = new Vector4())
	{
		if(self == null || cutdownTexture == null)
		{
			return null;
		}

		RenderTexture rt = new RenderTexture(self.width, self.height, 0);
		rt.name = "CombineTexture";

		combineTextureMaterial.SetVector("_UVArea", uvArea);
		combineTextureMaterial.SetTexture("_ParamTexture", cutdownTexture);
		// Same as Cover, but drawn through pass 1.
		Graphics.Blit(self, rt, combineTextureMaterial, 1);

		return rt;
	}

    /// <summary>
    /// 拷贝RT到Tex2D
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="t2d"></param>
    /// <returns></returns>
    public static Texture2D CopyRT2Tex2D(RenderTexture rt, Texture2D t2d)
    {
        if(rt == null || t2d == null)
        {
            return null;
        }

        // ReadPixels reads from the active render texture, so rt is made active and the previous
        // one is restored afterwards.
        RenderTexture currentActiveRT = RenderTexture.active;
        RenderTexture.active = rt;                                      //set activeRT
        // t2d must be at least as large as rt; Apply uploads the read pixels.
        t2d.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        t2d.Apply();
        RenderTexture.active = currentActiveRT;
        return t2d;
    }

#endregion

}

/// <summary>
/// 局部坐标系内的曲线
/// </summary>
public class LocalAxisCurve : EasyMath.ConstCurve
{
	/// <summary>
	/// Pivot placed at the start point and turned to face the target vector.
	/// </summary>
	protected GameObject m_localAxis = null;
	/// <summary>
	/// Child of the pivot; curve points are set as its local position and read back in world space.
	/// </summary>
	protected GameObject m_localPos = null;
    /// <summary>
    /// Length of m_targetVector, used to build the extra z offset.
    /// </summary>
    private float m_zDistance = 0;

    public LocalAxisCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0)
        : base(totalCurveTime, startPos, targetPos, rotation)
	{
		// ResetTargetVector is called once the pivot exists so the pivot gets its rotation; the
		// child is added afterwards.
		if(m_localAxis == null)
		{
			m_localAxis = new GameObject();
			m_localAxis.transform.position = startPos;
			this.ResetTargetVector(targetPos);
			if(m_localAxis != null)
				m_localPos = NGUITools.AddChild(m_localAxis);
		}
	}

    /// <summary>
    /// 弹出时可设置起始点和终点, 通过localAxis内的matrix改变坐标值
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="startPos"></param>
    public override void ResetTargetVector(Vector3 targetPos, Vector3? startPos = null)
    {
        base.ResetTargetVector(targetPos, startPos);

        // The pivot moves only when a new start is given; its rotation and m_zDistance are always
        // recomputed from m_targetVector as set by the base call.
        if (m_localAxis != null && startPos.HasValue)
            m_localAxis.transform.position = startPos.Value;
        if (m_localAxis != null)
            m_localAxis.transform.localRotation = Quaternion.LookRotation(m_targetVector);
        m_zDistance = Vector3.Distance(Vector3.zero, m_targetVector);
    }

    /// <summary>
    /// 通过时间(deltaTime是和上一帧相比之后的时差,总的时间长度传入的是m_totalCurveTime),来驱动曲线
    /// </summary>
    /// <param name="deltaTime"></param>
    /// <returns></returns>
    public override Vector3? UpdateCurvePosByDeltaTime(float deltaTime)
    {
        // Time advances only while the sum stays below the total. With total 1, elapsed 0.9 and
        // delta 0.2, null is returned and elapsed stays 0.9, so normalized time never reaches 1
        // here.
        if ((deltaTime + m_elapsedTime) < m_totalCurveTime)
        {
            //驱动linear曲线
            m_elapsedTime += deltaTime;
            m_normalizedTime = m_elapsedTime / m_totalCurveTime;

            return this.UpdateCurvePosByNormalizedTime(m_normalizedTime);
        }
        return null;
    }

    /// <summary>
    /// 通过1为单位比例的曲线时间, 来驱动曲线
    /// </summary>
    /// <param name="normalizedTime"></param>
    /// <returns></returns>
    public override Vector3? UpdateCurvePosByNormalizedTime(float normalizedTime)
    {
        // Returns null outside 0..1, or when the child object is missing.
        if ((normalizedTime >= 0) && (normalizedTime <= 1))
        {
            //驱动linear曲线
            Vector3 linearCurvePos = this.EvaluateCurve(normalizedTime);

            if (m_localPos != null)
            {
                // Lerp from zero to (0, 0, t·d) by t gives (0, 0, t²·d); t=0.5 and d=10 add 2.5 on
                // local z.
                Vector3 zDeltaOffset = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, normalizedTime * m_zDistance), normalizedTime);
                linearCurvePos += zDeltaOffset;
                m_localPos.transform.localPosition = linearCurvePos;
                // The pivot's position and rotation turn the local point into the returned world
                // position.
                return m_localPos.transform.position;
            }
        }
        return null;
    }

    /// <summary>
    /// 清除局部坐标系
    /// </summary>
    public override void Clear()
    {
        // Destroys the pivot and the child; destroying the pivot alone would also take its child
        // with it.
        if (m_localAxis != null)
        {
            UnityEngine.Object.Destroy(m_localAxis);
        }
        if (m_localPos != null)
        {
            UnityEngine.Object.Destroy(m_localPos);
        }
    }

	~LocalAxisCurve()
	{
		if(m_localAxis != null)
		{
			UnityEngine.Object.Destroy(m_localAxis);
		}

		if(m_localPos != null)
		{
			UnityEngine.Object.Destroy(m_localPos);
		}
	}
}
