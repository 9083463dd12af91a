/*
 * Plays an explosion: it moves itself 10 units above the given point, sends each ray sprite along
 * a jittered direction around a full circle, clips each ray with a physics raycast, and animates
 * the remaining rays together with two burst sprites. The ray and burst actions are combined into
 * one action, with a callback to RemoveSelf placed after them in a sequence, which hands the
 * object back to ObjectSpawner. The loop runs over raySprites, while numberOfRays only sets the
 * angular spacing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TrueSync;

public class Explosion : MonoBehaviour
{
    //粒子效果
    public SpriteRenderer explosionSprite;
    public SpriteRenderer explosionSprite2;

    //射线效果
    public SpriteRenderer raySpritePrototype;
    public List<SpriteRenderer> raySprites;
    /// <summary>
    /// Divides the full circle into equal steps, so 18 gives 20-degree spacing; if raySprites holds
    /// fewer entries, part of the circle gets no rays.
    /// </summary>
    [Range(5f, 50f)]
    public int numberOfRays = 18;
    public float maxDistance = 240f;
    /// <summary>
    /// Ray length before clipping is maxDistance minus a random fraction of this value, so the
    /// defaults give 170 to 240 units.
    /// </summary>
    public float distanceVariation = 70f;

    public void RemoveSelf()
    {
        Explosion explosion = this;
        ObjectSpawner.Instance.Return(ref explosion, true);
    }

    public void StartExplosion(Vector2 position)
    {
        Vector2 explodePosition = new Vector2(position.x, position.y + 10);
        this.SetPosition(explodePosition);

        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0);

        // ray cast
        List<IEnumerator> rays = new List<IEnumerator>();

        for (int i = 0; i < raySprites.Count; i++)
        {
            // Resets position, visibility and opacity on every ray, so each call starts from the
            // same state however the last animation left it.
            raySprites[i].transform.SetPosition(Vector2.zero);
            raySprites[i].gameObject.SetActive(true);
            raySprites[i].SetOpacity(1);

            //初始化随机参数
            float angleVariation = Random.Range(-1f, 1f) * 0.2f;
            float distanceScaleVariation = Random.Range(0f, 1f);
            float dis = maxDistance - distanceScaleVariation * distanceVariation;
            // Even spacing plus up to 0.2 radians of jitter; ray 3 of 18 sits at pi/3, about 60
            // degrees, before jitter.
            float angle = (float)i / numberOfRays * Mathf.PI * 2 + angleVariation;
            Vector2 explosionForce = new Vector2(Mathf.Cos(angle) * dis, Mathf.Sin(angle) * dis);
            raySprites[i].transform.SetRotation(-Mathf.Rad2Deg * angle);
            //时间控制
            float cycleTime = 0.15f + Random.Range(0f, 1f) * 0.15f;

            //检测爆炸射线（核心）
            RayCastCallbackForExplosions callback = new RayCastCallbackForExplosions();
            // Casts from the explosion point to the unclipped endpoint, both converted to meters.
            // The result is read back from the callback's currentFixtrue and used as a fraction of
            // the ray length; each ray gets its own callback.
            PhysicWorld.Instance.World.RayCast(callback.CallbackForExplosion, ZCPhysicHelper.toMeters(explodePosition), ZCPhysicHelper.toMeters((explodePosition + explosionForce)));

            float raySpriteLength = 1f;
            bool currSpriteOpacitive = false;

            // Values below 0.0001 keep the full length and a sprite scale of 1.
            if (callback.currentFixtrue < (FP)0.0001f)
            {
            }
            else
            {
                //有刚体
                raySpriteLength = callback.currentFixtrue.AsFloat();
                // Shortens the ray by the returned fraction: a 200-unit ray with 0.5 becomes 100,
                // and the endpoint is recomputed at the same angle.
                dis *= raySpriteLength;
                explosionForce = new Vector2(Mathf.Cos(angle) * dis, Mathf.Sin(angle) * dis);

                //设置foreBall的是否透明
                if (callback.currentFixtrue < (FP)0.3f)
                {
                    currSpriteOpacitive = true;
                }
            }

            //设置龙骨射线是否显示
            if (currSpriteOpacitive)
            {
                // Fractions below 0.3 leave the sprite at scale 0 with no actions added, so it
                // stays active but invisible.
                raySprites[i].transform.SetScale(0f);
            }
            else
            {
                raySprites[i].transform.SetScale(0);
                // cycleTime is 0.15 to 0.30 s. Growing to full length takes the first half of it,
                // and shrinking to 0.4 by 0.2 of that length takes the second.
                IEnumerator scaleTo = this.CreateScaleToAction(true, raySprites[i].transform, raySpriteLength, cycleTime * 0.5f, EaseType.SineOut);
                IEnumerator scaleBack = this.CreateScaleToAction(true, raySprites[i].transform, new Vector2(0.4f * raySpriteLength, 0.2f * raySpriteLength), cycleTime * 0.5f, EaseType.SineIn);
                IEnumerator seqAction = this.CreateSequenceAction(true, new List<IEnumerator>() { scaleTo, scaleBack }, AnimationTags.ACTION_TAG_EXPLOSION);

                // The fade waits 70% of the cycle and runs over the last 30%; with cycleTime 0.2
                // it runs from 0.14 to 0.2 s, which matches the scale and move durations.
                IEnumerator delay = this.CreateDelayAction(true, cycleTime * 0.7f);
                IEnumerator opan = this.CreateFadeToAction(true, raySprites[i], 0, cycleTime*0.3f, EaseType.normal);
                IEnumerator seqDelayFade = this.CreateSequenceAction(true, new List<IEnumerator>() { delay, opan }, AnimationTags.ACTION_TAG_EXPLOSION);
                IEnumerator moveToAction = this.CreateMoveToAction(true, raySprites[i].transform, explosionForce, cycleTime, EaseType.SineOut);
                IEnumerator spawnAction = this.CreateSpawnAction(true, new List<IEnumerator>() { seqDelayFade, seqAction, moveToAction }, AnimationTags.ACTION_TAG_EXPLOSION);
                
                rays.Add(spawnAction);
            }
        }



        IEnumerator explosionCallbackAction = this.CreateCallbackAction(RemoveSelf);

        //射线
        IEnumerator explosionRayAction = this.CreateSpawnAction(true, rays, AnimationTags.ACTION_TAG_EXPLOSION);

        //粒子
        IEnumerator explosionActions = GetExplosionGraphicsWithPosition();

        IEnumerator allExplosionActions = this.CreateSpawnAction(true, new List<IEnumerator>() { explosionRayAction, explosionActions}, AnimationTags.ACTION_TAG_EXPLOSION);

        IEnumerator explosionAction = this.CreateSequenceAction(true, new List<IEnumerator>() { allExplosionActions, explosionCallbackAction }, AnimationTags.ACTION_TAG_EXPLOSION);

        this.StartAction(true, explosionAction);
    }

    /// <summary>
    /// Prepares both burst sprites and returns their combined action without starting it;
    /// StartExplosion starts it as part of the whole explosion.
    /// </summary>
    IEnumerator GetExplosionGraphicsWithPosition()
    {
        explosionSprite.gameObject.SetActive(true);
        explosionSprite.transform.SetScale(0.1f);
        explosionSprite.SetOpacity(1);
        explosionSprite.transform.SetRotation(Random.Range(0f, 1f) * 360);
        // With 0.7, the first sprite grows to 1.5 in 0.07 s and shrinks to 0.5 in 0.175 s, while
        // its fade starts at 0.07 s and lasts 0.175 s, so both end at 0.245 s.
        float factor = 0.7f;

        IEnumerator scaleTo = this.CreateScaleToAction(true, explosionSprite.transform, 1.5f, 0.1f*factor, EaseType.SineOut);
        IEnumerator scaleback = this.CreateScaleToAction(true, explosionSprite.transform, 0.5f, 0.25f * factor, EaseType.SineIn);
        IEnumerator seq = this.CreateSequenceAction(true, new List<IEnumerator>() { scaleTo, scaleback }, AnimationTags.ACTION_TAG_EXPLOSION);

        IEnumerator delay = this.CreateDelayAction(true, 0.1f * factor);
        IEnumerator fade = this.CreateFadeToAction(true, explosionSprite, 0, 0.25f*factor, EaseType.normal);
        IEnumerator seqDelayFade = this.CreateSequenceAction(true, new List<IEnumerator>() { delay, fade }, AnimationTags.ACTION_TAG_EXPLOSION);

        IEnumerator scpt = this.CreateSpawnAction(true, new List<IEnumerator>() { seqDelayFade, seq }, AnimationTags.ACTION_TAG_EXPLOSION);

        //---第二个部分---
        explosionSprite2.gameObject.SetActive(true);
        // With 0.7, the second sprite grows to 1.2 in 0.14 s, shrinks to 0.5 in 0.28 s, and fades
        // from 0.14 s to 0.42 s.
        float factor_2 = 0.7f;

        //粒子1
        explosionSprite2.transform.SetScale(0.1f);
        explosionSprite2.SetOpacity(1);
        IEnumerator scaleTo2 = this.CreateScaleToAction(true, explosionSprite2.transform, 1.2f, 0.2f*factor_2, EaseType.SineOut);
        IEnumerator scaleback2 = this.CreateScaleToAction(true, explosionSprite2.transform, 0.5f, 0.4f*factor_2, EaseType.SineIn);
        IEnumerator seq2 = this.CreateSequenceAction(true, new List<IEnumerator>() { scaleTo2, scaleback2 }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        IEnumerator delay2 = this.CreateDelayAction(true, 0.2f * factor_2);
        IEnumerator fade2 = this.CreateFadeToAction(true, explosionSprite2, 0, 0.4f*factor_2, EaseType.normal);
        IEnumerator seqDelayFade2 = this.CreateSequenceAction(true, new List<IEnumerator>() { delay2, fade2 }, AnimationTags.ACTION_TAG_EXPLOSION);

        //粒子2
        IEnumerator rotate = this.CreateRotateToAction(true, this.explosionSprite2.transform, 200f, 0.8f*factor_2, EaseType.normal);

        // The rotation to 200 takes 0.56 s, the longest of the burst timings.
        IEnumerator scpt2 = this.CreateSpawnAction(true, new List<IEnumerator>() { seqDelayFade2, seq2, rotate }, AnimationTags.ACTION_TAG_EXPLOSION);

        IEnumerator all = this.CreateSpawnAction(true, new List<IEnumerator>() { scpt, scpt2 }, AnimationTags.ACTION_TAG_EXPLOSION);

        return all;
    }

}
