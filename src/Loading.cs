/*
 * Switches to the "load" scene, places a LoadingUI prefab under this persistent object, then loads
 * the target scene asynchronously while reporting progress every frame. Ordinary loads send
 * progress to the UI and remove it when done. Game loads send progress over the network and leave
 * the UI up until FinishLoading is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Loading : SceneSingletonRequireExisting<Loading>
{
    protected AsyncOperation asyncOperation;
    public LoadingUI CurrentLoadingUI { get; set; }
    private bool IsGameCanStart { get; set; }
    public bool IsLoadingGame { get; set; }
    protected override void Awake()
    {
        base.Awake();
        // Keeps this object, and the loading UI parented to it, alive through both scene changes.
        DontDestroyOnLoad(this);
    }
    public IEnumerator LoadSceneSeq(string name, bool autoFinish)
    {
        SceneManager.LoadScene("load");
        // LoadScene takes effect on the next frame, so this wait lets the load scene replace the
        // old one before unused assets are unloaded.
        yield return null;
        Resources.UnloadUnusedAssets();
        var prefab = Resources.Load(IsLoadingGame ? "Load/LoadToGame" : "Load/LoadNormal");
        if (prefab != null)
        {
            var ins = Instantiate(prefab) as GameObject;
            CurrentLoadingUI = ins.GetComponent<LoadingUI>();
            ins.transform.SetParent(transform);
            UIManager.Instance.ResetRectTransform(CurrentLoadingUI.gameObject);
        }
        yield return null;
        asyncOperation = SceneManager.LoadSceneAsync(name);
        asyncOperation.allowSceneActivation = true;
        yield return asyncOperation;
        // Cleared so that Update stops reporting once the scene has loaded.
        asyncOperation = null;
        if (autoFinish)
            FinishLoading();
    }
    public void LoadScene(string name)
    {
        IsLoadingGame = false;
        StartCoroutine(LoadSceneSeq(name, true));
    }
    public void LoadToGame()
    {
        IsLoadingGame = true;
        StartCoroutine(LoadSceneSeq("game", false));
    }
    public void UpdateProgress(int index, float value)
    {
        if (CurrentLoadingUI != null)
        {            
            CurrentLoadingUI.UpdateLoadingProgress(index,value);
        }
    }
    protected void Update()
    {
        if (asyncOperation != null)
		{
            if (IsLoadingGame)
			{
                MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF msg = NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF>.Alloc();
                // Scaled to the range 0..50, so a progress of 0.5 sends 25.
                msg.percent = (byte)(asyncOperation.progress * 50);
                NetworkModule.Instance.SendGameMsg(msg);
			}
			else
			{
				UpdateProgress(0, asyncOperation.progress);
			}
        }
	}
    public void FinishLoading()
    {
        if (CurrentLoadingUI != null)
        {
            Destroy(CurrentLoadingUI.gameObject);
            CurrentLoadingUI = null;
        }
        Resources.UnloadUnusedAssets();
    }
}
