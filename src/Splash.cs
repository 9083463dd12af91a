/*
 * Runs the startup screen and login. Start sets up crash reporting and starts a tween sequence:
 * the health notice fades in, holds and fades out, then the splash image appears, scales and
 * slides off screen, and TryLogin is called. GameManager and static data are initialized while
 * that sequence plays. TryLogin either loads the hall scene or shows a message for the failure.
 * When the SDK has not called back, it retries once a second, counted by logTryCount.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Splash : MonoBehaviour
{

	public CanvasGroup _healthNotice;
	public Image _splashImage;
	private int logTryCount;
	// Use this for initialization
	void Start ()
	{
		initBugly ();
		logTryCount = 0;
		RectTransform rectTran = _splashImage.GetComponent<RectTransform> ();
		_healthNotice.alpha = 0;
		// The steps run one after another, so login starts only after the notice has faded out and
		// the image has left the screen.
		IEnumerator actionSequence = ZCUtility.CreateSequenceAction (this, false, new System.Collections.Generic.List<System.Collections.IEnumerator> () {
			ZCUtility.CreateTweenFloat (this, false, "notice", 0, 1.0f, 1.5f, 
				delegate(string key, float value) {
				_healthNotice.alpha = value;
			}, EaseType.normal), 
			ZCUtility.CreateDelayAction (this, false, 2), 
			ZCUtility.CreateTweenFloat (this, false, "notice", 1, 0, 1.5f, 
				delegate(string key, float value) {
				_healthNotice.alpha = value;
			}, EaseType.normal), 
			ZCUtility.CreateCallbackAction (this, delegate() {
				_splashImage.gameObject.SetActive (true);
			}), 
			ZCUtility.CreateScaleToAction (this, false, _splashImage.transform, 1f, 3, EaseType.SineIn), 
			ZCUtility.CreateMoveToAction (this, false, _splashImage.transform, new Vector2 (0, _splashImage.transform.position.y + Screen.height), 0.4f, EaseType.SineIn),
			ZCUtility.CreateCallbackAction(this, delegate() {
				TryLogin();
			})
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);

		ZCUtility.StartAction (this, false, actionSequence, null);

		// Runs at once, not after the sequence, so initialization overlaps the splash animation.
		GameManager.Instance.Initialize ();
		// preload static data
		StaticData.Init ();

	}

	void TryLogin(){
		GameManager.Instance.Login (delegate(GameStartError flag) {
			if (flag == GameStartError.noError) {

				// On success, MainUI is named to the UI manager, the hall scene loads, and the
				// user ID goes to analytics and crash reports.
				SceneSingletonRequireExisting<UIManager>.Instance.WantToShowName("MainUI");
				SceneSingletonRequireExisting<Loading>.Instance.LoadScene("HallScenes");
				GameManager.Instance.Analytics.LoginEvent (Singleton<UserDataManager>.Instance.SelfID);
				BuglyAgent.SetUserId(Singleton<UserDataManager>.Instance.SelfID.ToString()); //收集用户ID
			} else if (flag == GameStartError.accessTokenLoginFail) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("网络无连接");
			} else if (flag == GameStartError.sdkInitFail) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("初始化失败");
			} else if (flag == GameStartError.sdkLoginFail) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("登录失败");
			} else if (flag == GameStartError.sdkLoginCancel) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("取消登录");
			} else if (flag == GameStartError.sdkLoginServerError) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("登录失败");
			} else if (flag == GameStartError.serverMaintenance) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("服务器维护中");
			}  else if (flag == GameStartError.platformForbidden) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("每日10:00~24:00开放测试");
			} else if (flag == GameStartError.cilentVersionTooLow) {
				SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("第一次测试已结束，感谢您的参与和支持");
			}else if(flag == GameStartError.sdkInitNotCallback){
				// Allows up to five retries one second apart; the sixth sdkInitNotCallback result
				// shows the failure message instead.
				if(logTryCount < 5){
					Invoke("TryLogin",1.0F);
					logTryCount++;
				}else{
					SceneSingletonRequireExisting<TipsManager>.Instance.ShowMessage("初始化失败");
				}
			}
		});
	}

	/// <summary>
	/// Turns off Bugly debug mode, initializes Bugly with the app id and enables its exception
	/// handler.
	/// </summary>
	private void initBugly() {
		//关闭Bugly的调试模式
		BuglyAgent.ConfigDebugMode(false);
		//"Initialize the Bugly"
		BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
		//"Enable the  Exception Handler"
		BuglyAgent.EnableExceptionHandler();
	}
}
