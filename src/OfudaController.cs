/*
 * Animates an ofuda that peels off and then burns away over 29 seconds, keeping its burn flag and
 * progress in the project's PlayerPrefs so the progress outlives this object. OnStartBurning
 * begins or resumes the burn; Update advances the stored ratio and shrinks the sprite and flames
 * until the ratio reaches 1, then clears the status and destroys the object.
 */
using Brimelin.Manager;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enum;
using PlayerPrefs = Brimelin.Tool.PlayerPrefs;

public class OfudaController : MonoBehaviour
{

    [SerializeField] Transform BurningPSTF;
    [SerializeField] ParticleSystem ParentBurningPS;
    [SerializeField] ParticleSystem ChildBurningPS;
    [SerializeField] SpriteRenderer OfudaSR;

    ParticleSystem.MainModule parentMainModule;
    ParticleSystem.MainModule childMainModule;

    Vector2 OfudaStartSize = new Vector2(2.1f, 0.97f);
    Vector2 OfudaEndSize = new Vector2(0.5f, 0.97f);
    Vector3 BurningStartPos = new Vector3(2.04f, -0.27f, 0.46f);
    Vector3 BurningEndPos = new Vector3(0.61f, -0.49f, 0.39f);
    const float BURNING_SECOND = 29f;

    static bool IsBurning
    {
        get { return PlayerPrefs.GetBool("ofudaIsBuring", false); }
        set { PlayerPrefs.SetBool("ofudaIsBuring", value); }
    }

    static float burningRatio
    {
        get { return PlayerPrefs.GetFloat("OfudaBurningRatio", 0f); }
        set { PlayerPrefs.SetFloat("OfudaBurningRatio", value); }
    }

    public void OnPlayPeeloffAnimation()
    {
        SoundManager.I.OnPlay(SoundEnum.OFUDA_DROP, 1f);

        GetComponent<Animation>().Play("Ofuda@Peeloff");
    }

    public void OnStartBurning()
    {
        parentMainModule = ParentBurningPS.main;
        childMainModule = ChildBurningPS.main;

        // A fresh burn resets progress and flame sizes; a resumed burn keeps the saved ratio so
        // the flames continue from where they were.
        if (!IsBurning)
        {
            burningRatio = 0f;
            parentMainModule.startSizeMultiplier = 1f;
            childMainModule.startSizeMultiplier = 0.3f;
        }

        ParentBurningPS.Play();
        IsBurning = true;

        GetComponent<AudioSource>().Play();
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        if (IsBurning)
        {
            // Adds deltaTime/29 each frame, so a full burn takes 29 seconds of play; at ratio 0.5
            // the sprite is 1.3 by 0.97, the parent flame multiplier 0.65 and the child 0.2.
            burningRatio += Time.deltaTime / BURNING_SECOND;

            if (burningRatio >= 1f)
            {
                GetComponent<AudioSource>().Stop();
                IsBurning = false;
                OfudaSR.size = Vector2.zero;
                ParentBurningPS.Stop();
                // Resetting the status to NONE makes the field spawn a fresh unpeeled ofuda on its
                // next setup.
                DataManager.CurrentOfudaStatusType = OfudaStatusEnum.NONE;
                Destroy(gameObject);
                return;
            }

            BurningPSTF.localPosition = Vector3.Lerp(BurningStartPos, BurningEndPos, burningRatio);

            OfudaSR.size = Vector3.Lerp(OfudaStartSize, OfudaEndSize, burningRatio);

            parentMainModule.startSizeMultiplier = Mathf.Lerp(1f, 0.3f, burningRatio);

            childMainModule.startSizeMultiplier = Mathf.Lerp(0.3f, 0.1f, burningRatio);
        }
    }

    void OnApplicationPause(bool isPause)
    {
        // Pausing saves only during the MAIN game event; quitting always saves.
        if (GameManager.CurrentGameEvent == GameEventEnum.MAIN)
        {
            if (isPause)
            {
                PlayerPrefs.Flush();
            }
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.Flush();
    }

    // アニメーションキーアウトメソッド
    public void OnAnimationPeeloffCmp()
    {
        // Routes the end of the peel-off to the current field by method name, so the field's
        // OnAnimationOfudaPeeloffCmp must keep that exact name.
        GameManager.MainSceneData.SceneCtrl.OnFieldMethod("OnAnimationOfudaPeeloffCmp");
    }

}
