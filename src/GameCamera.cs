/*
 * Follows the target player with an eased 2D camera. Each frame a caller runs UpdateFrame, which
 * takes a target from CalculateCameraPosition, eases position toward it, clamps it to
 * leftBottom/rightTop and passes parallax values to the level. LateUpdate then moves the transform
 * to currentPosition. setDesignResolutionSize derives a screen scale factor and hands it to
 * updateDesignResolutionSize, which sets the per-axis scales and pulls the clamp bounds inward.
 */
using UnityEngine;
using ProtoBuf;
public class GameCamera : SceneSingletonRequireExisting<GameCamera>
{
    public CatchLevel level;

    public float easeRatio = 0.1f;
    public float offsetEaseRatio = 0.05f;
    public Player targetPlayer;
    public float smoothOffset;
    public bool useDynamicCamera;

    protected Vector2 position;
    /// <summary>
    /// Snapshot of position taken before easing in UpdateFrame, so LateUpdate places the transform
    /// one step behind the eased value.
    /// </summary>
    protected Vector2 currentPosition;
    protected Vector2 smoothOffsetPoint;
    protected Vector2 currentSmoothOffsetPoint;

    protected float cameraDynamicRatio;

    protected Transform transformCached;

    /// <summary>
    /// Clamp bounds for position. Every updateDesignResolutionSize call with positive sizes moves
    /// both inward again, so repeated calls narrow them further.
    /// </summary>
    public Vector2 leftBottom = Vector2.zero ;
    public Vector2 rightTop = Vector2.zero;

    protected Vector2 lastDynamicCameraTargetPosition;


    public Vector2 _screenSize = Vector2.zero;
    public float _scaleFactor = 0f; // Scale factor for auto-scale
    public float _scaleX; // Horizontal scaling is required
    public float _scaleY; // Vertical scaling is required
    public ResolutionPolicy _resolutionPolicy; // Selected resolution policy
    public Rect _viewPortRect = new Rect();// Area where game is rendered to
    public Vector2 Screensize;
    public int Spex = 0;
    public int Spey = 0;
    public bool ISInstant = false;
    public Vector2 _designResolutionSize = Vector2.zero; // Resolution that was designed for

    protected override void Init()
    {
        base.Init();

        transformCached = transform;
    }

    public void setDesignResolutionSize()
    {
        // Screen size is stored first because updateDesignResolutionSize reads it. For example,
        // 2048x1536 with factor 2 passes 1024x768, which gives scale 2 on both axes.
        _screenSize = new Vector2(Screen.width, Screen.height);
        float s = getScreenScaleFactor();
        updateDesignResolutionSize(_screenSize.x / s, _screenSize.y / s, ResolutionPolicy.FIXED_HEIGHT);
    }
    /// <summary>
    /// Computed once and cached, with 0 meaning not yet computed. A geometric mean of the DPI ratio
    /// and the height ratio is raised to at least max(height/768, 1) and then capped at height/640;
    /// the cap is applied last, so it wins when the two bounds cross.
    /// </summary>
    float getScreenScaleFactor()
    {
        if (_scaleFactor == 0)
        {
            float scrWidth = Screen.width;
            float scrHeight = Screen.height;
            float scrDPI = Screen.dpi;
            float ratio = scrDPI / (326f);//326是苹果4设备的屏幕dpi

            float heightRatio = scrHeight / 640;//iphone4的高
            float heightRatioIpad = scrHeight / 768;
            float res = Mathf.Sqrt(ratio * heightRatioIpad);//平方取值屏幕上的合适值
            float minHeightRatioIpad = Mathf.Max(heightRatioIpad, 1f);
            // For example, height 1536 at 264 dpi gives ratio≈0.81 and height/768=2, so
            // sqrt(1.62)≈1.27. That is raised to 2, which is under the cap of 2.4, so the factor
            // is 2.
            if (res < minHeightRatioIpad)
            {
                res = minHeightRatioIpad;//高度必须不小于iPad的高度
            }
            if (res > heightRatio)
            {
                res = heightRatio;//高度必须不大于iphone4的高度
            }

            _scaleFactor = res;
        }
        return _scaleFactor;
    }


    public void updateDesignResolutionSize(float width, float height, ResolutionPolicy resolutionPolicy)
    {
        _designResolutionSize = new Vector2(width, height);
        _resolutionPolicy = resolutionPolicy;


        // If any size is zero, the scales, viewport and bounds keep their previous values.
        if (_screenSize.x > 0 && _screenSize.y > 0
            && _designResolutionSize.x > 0 && _designResolutionSize.y > 0)
        {
            _scaleX = (float)_screenSize.x / _designResolutionSize.x;
            _scaleY = (float)_screenSize.y / _designResolutionSize.y;			

            if (_resolutionPolicy == ResolutionPolicy.NO_BORDER)
            {
                _scaleX = _scaleY = Mathf.Max(_scaleX, _scaleY);
            }
            else if (_resolutionPolicy == ResolutionPolicy.SHOW_ALL)
            {
                _scaleX = _scaleY = Mathf.Min(_scaleX, _scaleY);
            }
            else if (_resolutionPolicy == ResolutionPolicy.FIXED_HEIGHT)
            {
                _scaleX = _scaleY;
                _designResolutionSize.x = Mathf.Ceil(_screenSize.x / _scaleX);
            }
            else if (_resolutionPolicy == ResolutionPolicy.FIXED_WIDTH)
            {
                _scaleY = _scaleX;
                _designResolutionSize.y = Mathf.Ceil(_screenSize.y / _scaleY);
            }

            // Calculate the rect of viewport
            float viewPortW = _designResolutionSize.x * _scaleX;
            float viewPortH = _designResolutionSize.y * _scaleY;
            _viewPortRect = new Rect((_screenSize.x - viewPortW) / 2, (_screenSize.y - viewPortH) / 2, viewPortW, viewPortH);


            // Both axes use _scaleX here. At scale 2, leftBottom moves by (1366, 768) and rightTop
            // by the opposite amount.
            leftBottom.x += (683 * _scaleX);
            leftBottom.y += (384 * _scaleX);
            rightTop.x -= (683 * _scaleX);
            rightTop.y -= (384 * _scaleX);
        }
    }


    /// <summary>
    /// The target is computed first because that call also refreshes smoothOffsetPoint, which the
    /// easing below reads.
    /// </summary>
    public void UpdateFrame()
    {
        Vector2 positionTemp = CalculateCameraPosition();

        currentPosition = position;

        // The ratio is raised to 1/LFPSRatio and averaged with itself. With easeRatio 0.1 and
        // LFPSRatio 0.5 this gives 0.01·0.5+0.05=0.055; at LFPSRatio 1 it stays 0.1.
        float framePerSecond = 1f / FPSManager.sharedManager.LFPSRatio;
        float easeRatio = Mathf.Pow(this.easeRatio, framePerSecond) * 0.5f + this.easeRatio * 0.5f;
        float offsetEaseRatio = Mathf.Pow(this.offsetEaseRatio, framePerSecond) * 0.5f + this.offsetEaseRatio * 0.5f;

        currentSmoothOffsetPoint += (smoothOffsetPoint - currentSmoothOffsetPoint) * offsetEaseRatio;

        Vector2 newPosition = positionTemp + currentSmoothOffsetPoint;
        // Non-instant easing closes only half as much of the gap on y as on x.
        if (ISInstant)
            position = newPosition;
        else
        {
            position.x += (newPosition.x - position.x) * easeRatio;
            position.y += (newPosition.y - position.y) * easeRatio * 0.5f;
        }

        if (position.x < leftBottom.x)
            position.x = leftBottom.x;
        if (position.x > rightTop.x)
            position.x = rightTop.x;
        if (position.y < leftBottom.y)
            position.y = leftBottom.y;
        if (position.y > rightTop.y)
            position.y = rightTop.y;
        // Maps position to −1..1 using x = 2·position.x/Screen.width − 1, so 0 maps to −1 and half
        // the width maps to 0.
        float x = -(-position.x / Screen.width + 0.5f) * 2;
        float y = -(-position.y / Screen.height + 0.5f) * 2;

        level.updateLayerPositionsWithRatio(new Vector2(x, y), position);
        level.updateCameraPositionY(position.y, offsetEaseRatio);
    }

    void LateUpdate()
    {
        transformCached.position = new Vector3(currentPosition.x, currentPosition.y, transformCached.position.z);
    }

    protected Vector2 CalculateCameraPosition()
    {
        Vector2 newTarget;
        if (targetPlayer != null)
        {
            float addY = 192f / 2.5f;

            var targetPlayerPosition = targetPlayer.GetPosition();
            newTarget.x = targetPlayerPosition.x;
            newTarget.y = targetPlayerPosition.y - targetPlayer.SpriteOffsetY + addY;

            float offsetDirectionX = targetPlayer.IsGoingRight ? 1 : -1;

            smoothOffsetPoint = new Vector2(offsetDirectionX * smoothOffset, 0);

            // At FPSRatio 1 this ramps by 0.012 per call, so a full switch takes about 84 calls.
            cameraDynamicRatio += (useDynamicCamera ? 0.012f : -0.012f) * FPSManager.sharedManager.FPSRatio();
            cameraDynamicRatio = Mathf.Clamp01(cameraDynamicRatio);

            smoothOffsetPoint *= (1 - cameraDynamicRatio);

            Vector2 newDynamicCameraTargetPosition = new Vector2(targetPlayerPosition.x, targetPlayerPosition.y);
            // The trail point lags by 70% of this call's movement. Moving 600 right gives −420,
            // which the limit below caps to −358.4.
            Vector2 newDynamicPositionOffset = (lastDynamicCameraTargetPosition - newDynamicCameraTargetPosition) * 0.7f;
            lastDynamicCameraTargetPosition = newDynamicCameraTargetPosition;
            newDynamicPositionOffset.y += addY;

            float limitDynamicOffsetX = 358.4f;
            if (Mathf.Abs(newDynamicPositionOffset.x) > limitDynamicOffsetX)
            {
                newDynamicPositionOffset.x = Mathf.Sign(newDynamicPositionOffset.x) * limitDynamicOffsetX;
            }

            Vector2 newDynamicTarget = newDynamicCameraTargetPosition + newDynamicPositionOffset;

            newTarget = newTarget * (1 - cameraDynamicRatio) + newDynamicTarget * cameraDynamicRatio;
        }
        else
        {
            newTarget = Vector2.zero;
        }

        return newTarget;
    }
}
