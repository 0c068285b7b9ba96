/*
 * Drives a weapon's sprite, swing animation, sounds and trail. Set must run first: it picks the
 * sprite, orientation, volumes, swing angles and rotateAnimation from weaponType, and for type 7
 * also creates bounceAnimation and starts the endless PlayChainsawGo loop. Update follows touch
 * input each Playing frame for the chainsaw and SMG. Animate is called on a hit and runs
 * AnimateCoroutine as a QTask. The chainsaw paths share playChainsawGo, spawnTime and
 * animateCoroutine to decide when to fade the strike sound and when to hide the sprite.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour
{
    public Sprite[] skins;
    public SpriteRenderer skinRend;

    /// <summary>
    /// Arrays are offset by one: type n reads skins, strikeSounds and idleSounds at n - 1.
    /// </summary>
    private int weaponType;

    private Vector3 startRotation;
    private Vector3 endRotation;
    /// <summary>
    /// The current swing; Animate kills a running one before starting another, and chainsaw hiding
    /// waits until it has finished.
    /// </summary>
    private QTask animateCoroutine;
    private QLerp_RotateToCurved rotateAnimation;
    private QLerp_Bounce bounceAnimation;
    public AnimationCurve rotationCurve;
    public AnimationCurve bounceCurve;
    /// <summary>
    /// When false, Animate does nothing, and in Update the chainsaw and SMG only move the trail
    /// while touched.
    /// </summary>
    private bool effectOn;

    public AudioSource strikeSource;
    public AudioSource idleSource;
    public AudioClip[] strikeSounds;
    public AudioClip[] idleSounds;
    public GameObject trail;

    /// <summary>
    /// Time of the last chainsaw press; hiding on release or when idle waits until more than one
    /// second has passed since it.
    /// </summary>
    private float spawnTime;
    private float shootTime;

    void Awake()
    {
        // The sprite stays hidden until a swing or a chainsaw press shows it.
        skinRend.enabled = false;
    }

    public void Set(int weaponType)
    {
        this.weaponType = weaponType;
        if (weaponType == (int)Weapons.Fists)
            return;
        // A missing skin entry keeps the current sprite.
        if (skins[weaponType - 1])
            skinRend.sprite = skins[weaponType - 1];
        if (Game.G.level != -1)
        {
            // Key is built from the type, so type 3 reads "Shop_ItemBought-3-EffectsOn"; an absent
            // key returns 0, which turns effects off.
            effectOn = PlayerPrefs.GetInt("Shop_ItemBought-" + weaponType + "-EffectsOn") == 1;
        }
        else
            effectOn = true;

        // Negative x scale mirrors the sprite. Types not listed fall to default, which clears the
        // sprite assigned above.
        switch (weaponType)
        {
            case 1:
                skinRend.transform.rotation = Quaternion.Euler(0, 0, -90);
                skinRend.transform.localScale = skinRend.transform.localScale.SetX(-skinRend.transform.localScale.x);
                break;
            case 2:
                skinRend.transform.rotation = Quaternion.Euler(0, 0, -6);
                break;
            case 4:
                skinRend.transform.rotation = Quaternion.Euler(0, 0, -20);
                skinRend.transform.localScale = skinRend.transform.localScale.SetX(-skinRend.transform.localScale.x);
                break;
            case 5:
                strikeSource.volume = 0.5f;
                break;
            case 6:
                skinRend.transform.rotation = Quaternion.Euler(0, 0, 0);
                break;
            case 7:
                skinRend.transform.rotation = Quaternion.Euler(0, 0, 0);
                // The bounce repeats int.MaxValue times but starts paused; Update resumes it on
                // press and the hide paths pause it.
                bounceAnimation = QLerpExtensions.Bounce(skinRend.transform, 0.5f, 0.8f, int.MaxValue, true);
                bounceAnimation.pause();
                idleSource.clip = idleSounds[weaponType - 1];
                // The strike sound loops silently; PlayChainsawGo fades it up to 0.25 and back to
                // 0.
                strikeSource.loop = true;
                strikeSource.volume = 0;
                StartCoroutine(PlayChainsawGo());
                trail.SetActive(true);
                if (effectOn)
                    trail.transform.parent = null;
                break;
            case 8:
                strikeSource.volume = 0.35f;
                trail.SetActive(true);
                break;
            default:
                skinRend.sprite = null;
                break;
        }

        // Every non-Fists type needs an entry here, otherwise the index is out of range.
        strikeSource.clip = strikeSounds[weaponType - 1];

        // Each swing runs from startRotation to endRotation in z: the Machete goes 75 to -5
        // degrees in 0.3 s, and unlisted types use 45 to -10 in 0.2 s.
        if (weaponType == (int)Weapons.Machete)
        {
            startRotation = new Vector3(0, 0, 75);
            endRotation = new Vector3(0, 0, -5);
            rotateAnimation = QLerpExtensions.RotateToCurved(transform, 0.3f, startRotation, endRotation, rotationCurve);
        }
        else if (weaponType == (int)Weapons.HammerAxe)
        {
            startRotation = new Vector3(0, 0, 45);
            endRotation = new Vector3(0, 0, -15);
            rotateAnimation = QLerpExtensions.RotateToCurved(transform, 0.25f, startRotation, endRotation, rotationCurve);
        }
        else if (weaponType == (int)Weapons.Chainsaw)
        {
            startRotation = new Vector3(0, 0, 15);
            endRotation = new Vector3(0, 0, -20);
            // The chainsaw is posed at its swing start right away, since it stays visible while
            // held.
            transform.rotation = Quaternion.Euler(startRotation);

            rotateAnimation = QLerpExtensions.RotateToCurved(transform, 0.3f, startRotation, endRotation, rotationCurve);
        }
        else
        {
            startRotation = new Vector3(0, 0, 45);
            endRotation = new Vector3(0, 0, -10);
            rotateAnimation = QLerpExtensions.RotateToCurved(transform, 0.2f, startRotation, endRotation, rotationCurve);
        }
    }

    void Update()
    {
        if (Game.gameState != GameState.Playing)
            return;
        // With effects off, the chainsaw and the SMG only move the trail to the touch point and
        // skip the rest.
        if (!effectOn)
        {
            if (weaponType == (int)Weapons.Chainsaw || weaponType == (int)Weapons.SMG)
            {
                if (Input.GetMouseButton(0))
                {
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // The weapon and the trail share the fixed depth -9.
                    pos.z = -9;
                    trail.transform.position = pos;
                    return;
                }
            }
        }

        if (weaponType == (int)Weapons.Chainsaw)
        {
            // A press shows the chainsaw, resets its pose and swing, starts the bounce and idle
            // sound, and records spawnTime.
            if (Input.GetMouseButtonDown(0))
            {
                skinRend.enabled = true;
                transform.rotation = Quaternion.Euler(startRotation);
                rotateAnimation.ResetT();
                bounceAnimation.resume();
                idleSource.Play();
                spawnTime = Time.time;
            }
            else if (Input.GetMouseButton(0))
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The chainsaw sits 2 units left of and 0.2 below the touch point.
                pos -= new Vector3(2, 0.2f, 0);
                pos.z = -9;
                transform.position = pos;
                trail.transform.position = pos;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On release, it hides only if a swing has run and finished and the press was more
                // than one second ago; otherwise the idle branch hides it later.
                if (animateCoroutine != null && !animateCoroutine.running && Time.time - spawnTime > 1)
                {
                    skinRend.enabled = false;
                    bounceAnimation.pause();
                    playChainsawGo = false;
                    idleSource.Stop();
                }
            }
            else
            {
                // Both branches amount to: no swing, or a finished one, then try a full hide.
                if (animateCoroutine != null && !animateCoroutine.running)
                    RequestHideFull();
                else if (animateCoroutine == null)
                    RequestHideFull();
            }

            

            // Scale runs between 1.1 and 0.8 based on the chainsaw's distance from y = 0,
            // recomputed each frame.
            transform.localScale = Util.Lerp(new Vector3(1.1f,1.1f,1.1f), new Vector3(0.8f,0.8f,0.8f), 1 - Util.Max(Mathf.Abs(transform.position.y), 4)/4);
        }
        else if (weaponType == (int)Weapons.SMG)
        {


            if (Input.GetMouseButtonDown(0))
            {
                // The first press fires at once and pushes shootTime 0.1 s ahead. A press at 5.0
                // sets 5.1, so the next held shot comes after 5.2 and then about every 0.1 s.
                shootTime = Time.time + 0.1f;
                strikeSource.Play();
            }
            else if (Input.GetMouseButton(0))
            {

                if (Time.time - shootTime > 0.1f)
                {
                    shootTime = Time.time;
                    strikeSource.Play();
                }


                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pos.z = -9;
                transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Skipped with effects off, for Fists, for the SMG and for friendly targets. The chainsaw only
    /// raises playChainsawGo. The Desert Eagle and Shotgun play a sound. The others snap to the
    /// target's weapon slot at head height, take its world scale and swing.
    /// </summary>
    public void Animate(MobInstance target, bool killed)
    {
        if (!effectOn)
            return;
        if (weaponType == (int)Weapons.Fists)
            return;

        if (weaponType == (int)Weapons.SMG)
            return;

        // Only classes derived from Friendly are skipped; IsSubclassOf is false for Friendly
        // itself.
        if (target.type.GetType().IsSubclassOf(typeof(Friendly)))
            return;

        if (weaponType == (int)Weapons.Chainsaw)
        {
            playChainsawGo = true;
        }
        else
        {
            // The Desert Eagle and the Shotgun play only the strike sound and do not move or swing.
            if (weaponType == (int)Weapons.DesertEagle || weaponType == (int)Weapons.Shotgun)
            {
                if (strikeSource.clip != null)
                    strikeSource.Play();
                return;
            }

            Vector3 pos = target.weaponSlot.position;
            if (weaponType == (int)Weapons.Machete)
            {
                // The Machete sits 0.35 right of the slot and 0.2 above the head, keeping its own
                // z.
                transform.position = new Vector3(pos.x + 0.35f, target.head.position.y + 0.2f, transform.position.z);
            }
            else
                transform.position = pos.SetY(target.head.position.y);
            transform.localScale = target.weaponSlot.lossyScale;
        }

        // Only one swing at a time drives this transform's rotation.
        if (animateCoroutine != null && animateCoroutine.running)
            animateCoroutine.kill();
        animateCoroutine = QTask.Make(AnimateCoroutine(killed));
    }

    IEnumerator AnimateCoroutine(bool killed)
    {
        if (weaponType == (int)Weapons.Chainsaw)
        {
            // The chainsaw swings forward, holds 0.2 s and swings back. It then clears the flag so
            // the strike sound fades, and hides if nothing is touched.
            rotateAnimation.SetSpeed(1);
            yield return StartCoroutine(rotateAnimation.startAsCoroutine());
            yield return new WaitForSeconds(0.2f);
            rotateAnimation.SetSpeed(-1);
            yield return StartCoroutine(rotateAnimation.startAsCoroutine());
            playChainsawGo = false;
            RequestHide();
        }
        else
        {
            // The other weapons show the sprite, replay the swing from the start and hide again.
            skinRend.enabled = true;
            rotateAnimation.ResetT();
            yield return StartCoroutine(rotateAnimation.startAsCoroutine());
            skinRend.enabled = false;
        }
    }

    /// <summary>
    /// Hides only when the button shows no hold, press or release this frame.
    /// </summary>
    void RequestHide()
    {
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0))
            skinRend.enabled = false;
    }

    /// <summary>
    /// Like RequestHide, but also waits one second after the press, and then stops the bounce, the
    /// strike flag and the idle sound.
    /// </summary>
    void RequestHideFull()
    {
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0))
            if(Time.time - spawnTime > 1)
            {
                skinRend.enabled = false;
                bounceAnimation.pause();
                playChainsawGo = false;
                idleSource.Stop();
            }
    }

    private bool playChainsawGo;

    /// <summary>
    /// Polls playChainsawGo each frame. When it is set, it starts the strike sound and pauses the
    /// idle sound, then fades up to 0.25 over 0.25 s and waits until the flag is cleared. After
    /// that it resumes the idle sound if the button is still held, fades to 0 and stops.
    /// </summary>
    IEnumerator PlayChainsawGo()
    {
        while (true)
        {
            if (playChainsawGo)
            {
                strikeSource.Play();
                idleSource.Pause();
                yield return StartCoroutine(FadeTo(strikeSource, 0.25f, 0.25f));

                while (playChainsawGo)
                    yield return null;

                if (Input.GetMouseButton(0))
                    idleSource.Play();

                yield return StartCoroutine(FadeTo(strikeSource, 0, 0.25f));
                strikeSource.Stop();
            }
            yield return null;
        }
    }

    IEnumerator FadeTo(AudioSource s, float volume, float fadeTime)
    {
        // The fade starts from the current volume, so a fade from 0.25 to 0 over 0.25 s moves
        // steadily down from 0.25.
        float vi = s.volume;
        float t = 0;
        while (t < fadeTime)
        {
            t = Util.Max(t + Time.deltaTime, fadeTime);
            s.volume = Mathf.Lerp(vi, volume, t / fadeTime);
            yield return null;
        }
    }
}
