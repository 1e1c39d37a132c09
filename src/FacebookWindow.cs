/*
 * Drives the Facebook side of the game from one persistent object: a chained login that ends by
 * fetching the player and every page of friends, a friend list of cloned tags whose buttons send
 * app invitations, and a one-time feed post that grants a diamond. Each SDK callback starts the
 * next request, so the order is fixed: login, publish permission, app token, "me", then the friend
 * pages. Any error in the chain goes to Login_Failure, which closes the connecting and friend
 * windows. friendsGraph and friendIconMaterialList are filled together and must stay
 * index-aligned, because tags and icon downloads look each other up by the same index. Invitations
 * and the post reward are remembered in PlayerPrefs, so they survive restarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObveZa.Basic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Facebook SDKをラップするマネージャ、シングルトンパターン
/// </summary>
public class FacebookWindow : MonoBehaviour
{
    #region 定数
    /// <summary>
    /// Also compared with the application id of each friend's score entries, so a friend with a
    /// score from this app is shown as already invited.
    /// </summary>
    public const string appId = "YOUR_FACEBOOK_APP_ID";    //アプリケーションのID 

    /// <summary>
    /// Sent together with appId when the app access token is requested.
    /// </summary>
    private const string appSecret = "YOUR_FACEBOOK_APP_SECRET";    //アプリケーションのシークレットコード

    //投稿扱うデータ
    private const string appNameJp = "あにまるどろっぷ";
    private const string appNameEn = "ANIMAL DROP";
    private const string descriptionJp = "爽快どうぶつパズルゲーム";
    private const string descriptionEn = "New exciting puzzle game with cute animals!";
    private const string appPictureUrl = "http://images.example/img/hr_364.png";
    private const string appLink = "http://applink.example/UK/S/app";    //FBに載せるアプリ説明URL

    //招待時の贈呈品名
    private const string itemNameJp = "りんご";
    /// <summary>
    /// Item name put into the invitation message; Global.country picks the Japanese or the English
    /// one.
    /// </summary>
    private const string itemNameEn = "Apple";

    /// <summary>
    /// PlayerPrefs key that holds 1 once a feed post has returned a non-empty result; after that,
    /// PostFacebook no longer opens the confirmation window.
    /// </summary>
    public const string facebookOneTimeFlag_SaveKey = "facebookOneTimeFlag";    //投稿報酬を一度だけ受け取るためのフラグの保存キー

    /// <summary>
    /// Sent as the limit parameter only on the first friends request; later pages are fetched from
    /// paging.next with no extra parameters.
    /// </summary>
    private const int pageIndexCount = 50; //フレンドの検索、一度に抜き出す個数
    #endregion

    #region パブリック変数
    public static FacebookWindow instance;    //インスタンス

    //ログイン情報
    public Attribute userGraph;

    ////取得したフレンド情報一覧
    public List<Attribute> friendsGraph = new List<Attribute>();
    ////ログイン成功時に呼び出すメソッド
    public List<Action> loginFinishMethod = new List<Action>();
    #endregion

    #region プライベート変数
    private int count = 0;
    private float start;

    ////取得した拡張属性の書かれたFacebookのアイコンマテリアル一覧
    private List<Material> friendIconMaterialList = new List<Material>();
    ////拡張属性の書かれたFacebookのアイコンマテリアル(これをコピーして使う)
    public Material friendIconMaterialOriginal;
    ////友だちタグ一覧
    public List<FriendIndex> friendIndexList = new List<FriendIndex>();
    ////友だちタグ(これをコピーして使う)
    public FriendIndex friendIndexOriginal;
    ////招待相手のユーザID（フレンドリクエスト送信する時に一時的に保存するためのメンバ）
    private string appRequestUserId;
    ////Facebookの投稿の確認ウィンドウ
    public MessageWindow checkWindow;
    ////Facebookの友人リクエストウィンドウ
    public MessageWindow friendWindow;

    public UILabel friendWindowTitle;
    #endregion

    /// <summary>
    /// The first instance becomes the singleton and its GameObject survives scene loads; a later
    /// copy destroys only this component and leaves its GameObject in the scene.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// The SDK is initialized before any login can start, and the confirmation text is set once
    /// from Global.country.
    /// </summary>
    void Start()
    {
        InitFacebook();
        InitCheckWindow();
    }
    private void Update()
    {
    }

    ////Facebookの初期化処理
    private void InitFacebook()
    {
        FB.Init();
    }
    
    ////Facebookのログイン（アクセストークン取得）処理
    public void Login()
    {
        // The localized connecting message stays open until the chain ends, either after the last
        // friend page or in Login_Failure.
        MainManager.instance.messageWindow.text = (Global.country == "JP" ? "接続中..." : "Connecting...");
        MainManager.instance.messageWindow.openFlag = true;
        FB.Login(Login_LoginSuccess, Login_Failure);
    }
    ////ログイン成功時の処理
    private void Login_LoginSuccess()
    {
        // Step two: once the user is logged in, publish permission is requested; refusing it ends
        // in Login_Failure.
        FB.RequestPublishPermissions(Login_PublishPermissionsSuccess, Login_Failure);
    }
    ////ログイン成功の後にアプリケーションが権限リクエストを取得した後に呼ばれるメソッド
    private void Login_PublishPermissionsSuccess()
    {
        // Step three: the app access token; its string result is not used by the next step.
        FB.GetAppAccessToken(appId, appSecret, Login_GetAppAccessTokenSuccess, Login_Failure);
    }
    ////アクセストークン取得に成功した際に呼ばれるメソッド
    private void Login_GetAppAccessTokenSuccess(string result)
    {
        // Step four: the player's own id, name and picture.
        FB.GraphRequest("me", new Dictionary<string, string> { { "fields", "id,name,picture" } }, Login_GraphRequestSuccess);
    }
    ////グラフAPIへのリクエストに成功した際に呼ばれるメソッド(取得失敗時はerrorにメッセージが入る)
    private void Login_GraphRequestSuccess(string error, object result)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Login_Failure(error);
            return;
        }
        // The SDK result object is serialized and read back as Attribute, which maps the Graph
        // field names onto the nested classes.
        userGraph = JsonReader.Deserialize<Attribute>(JsonWriter.Serialize(result));

        //友だちをpageIndexCount人ずつ取得する(作成済みのタグのマテリアルはそのまま使う)
        friendsGraph.Clear();
        // Both lists are emptied together so their indices restart at zero. friendIndexList is not
        // cleared, so tags from an earlier login remain and CreateFriendIndex skips their ids.
        friendIconMaterialList.Clear();
        // Requests the first page of at most pageIndexCount friends; every page comes back to
        // Login_FriendGraphRequest.
        FB.GraphRequest("me/friends", new Dictionary<string, string> { { "fields", "id,name,picture" }, { "limit", pageIndexCount.ToString() } }, Login_FriendGraphRequest);
    }
    ////友だち情報の取得のリクエストに成功した際に呼ばれるメソッド
    private void Login_FriendGraphRequest(string error, object result)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Login_Failure(error);
            return;
        }
        // The page is read twice from the same JSON: once as a dictionary to take its data array,
        // and again as Attribute.Friends to reach paging.
        string json = JsonWriter.Serialize(result);
        Dictionary<string, object> page = JsonReader.Deserialize<Dictionary<string, object>>(json);
        foreach (Attribute friend in JsonReader.Deserialize<Attribute[]>(JsonWriter.Serialize(page["data"])))
        {
            friendsGraph.Add(friend);
            // One material copy is appended per friend in the same step, which keeps
            // friendIconMaterialList aligned with friendsGraph; CreateFriendIndex then receives
            // the new friend's index.
            friendIconMaterialList.Add(new Material(friendIconMaterialOriginal));
            CreateFriendIndex(friendsGraph.Count - 1);
        }

        //次のページがあれば続けて取得する
        Attribute.Friends.Paging paging = JsonReader.Deserialize<Attribute.Friends>(json).paging;
        if (paging != null && !string.IsNullOrEmpty(paging.next))
        {
            // Follows the full next URL with no parameters and returns, so the finishing steps
            // below run only once, after the last page.
            FB.GraphRequest(paging.next, null, Login_FriendGraphRequest);
            return;
        }

        // Icon downloads start only when every page is in. The finish callbacks then run in list
        // order, without waiting for the icons.
        StartCoroutine(LoadFriendsIcon());
        MainManager.instance.messageWindow.openFlag = false;
        for (int i = 0; i < loginFinishMethod.Count; i++)
        {
            loginFinishMethod[i]();
        }
    }
    ////ログイン失敗時に呼ばれるメソッド
    private void Login_Failure(string result)
    {
        // Closes both windows, so a failed chain leaves neither the connecting message nor the
        // friend list open.
        MainManager.instance.messageWindow.openFlag = false;
        friendWindow.openFlag = false;
    }
    ////Facebookのアイコンを取得して読み込む
    private IEnumerator LoadFriendsIcon()
    {
        // Downloads one picture at a time and waits for each before starting the next; index i
        // refers to the same friend in friendsGraph and friendIconMaterialList.
        for (int i = 0; i < friendsGraph.Count; i++)
        {
            var www = new WWW(friendsGraph[i].picture.data.url);
            yield return www;

            // A texture is applied only when isBogus() is false; otherwise the material keeps the
            // texture copied from friendIconMaterialOriginal.
            if (!www.texture.isBogus())
            {
                friendIconMaterialList[i].mainTexture = www.texture;
            }
        }
    }
    public void Logout()
    {
        FB.Logout();
    }

    ////Facebook投稿完了ページから戻ってきた時に呼び出されるメソッド
    private void FacebookFinish(string url)
    {
        // An empty url grants nothing. Any other result adds one diamond, saves, and sets the
        // one-time flag so PostFacebook stops offering the reward.
        if (!string.IsNullOrEmpty(url))
        {
            SaveData.instance.data.diamondPoint++;
            SaveData.instance.Save();
            PlayerPrefs.SetInt(facebookOneTimeFlag_SaveKey, 1);
        }
    }

    ////Facebook投稿の確認ウィンドウ初期設定
    private void InitCheckWindow()
    {
        checkWindow.text = (Global.country == "JP" ? "facebook投稿でりんごをゲットしますか？" : "Do you want to get the Apple in the facebook post?");
    }
    ////Facebook投稿の確認ウィンドウのNOボタンを押した時の動作
    private void FacebookWindowNoButton()
    {
        checkWindow.openFlag = false;
    }
    ////Facebook投稿の確認ウィンドウのYESボタンを押した時の動作
    private void FacebookWindowYesButton()
    {
        // The confirmation window closes first, then the feed dialog opens with the localized name
        // and description; its result goes to FacebookFinish.
        checkWindow.openFlag = false;
        bool jp = Global.country == "JP";
        FB.ShowDialog("feed", new Dictionary<string, string> {
            { "name", jp ? appNameJp : appNameEn },
            { "description", jp ? descriptionJp : descriptionEn },
            { "link", appLink },
            { "picture", appPictureUrl } }, FacebookFinish);
    }
    ////Facebook投稿前の確認ウィンドウを開く
    public void PostFacebook()
    {
        // Once the flag is 1, this call does nothing.
        if (PlayerPrefs.GetInt(facebookOneTimeFlag_SaveKey, 0) != 1)
        {
            checkWindow.openFlag = true;
        }
    }

    ////フレンドリクエストウィンドウを開く
    public void OpenFriendWindow()
    {
        friendWindow.openFlag = true;
        // The window opens at once. A login starts only when there is no valid session or no
        // player data, and a failed login closes the window again.
        if (!FB.IsSessionValid || userGraph == null)
        {
            Login();
        }
    }
    ////Facebookのタグを作成する
    private void CreateFriendIndex(int i)
    {
        //作成済みの友達IDの場合は反映させない
        bool friendFlag = false;
        // Linear search by id. A friend who already has a tag is skipped, so repeated logins do
        // not duplicate tags.
        for (int k = 0; k < friendIndexList.Count; k++)
        {
            if (friendIndexList[k].userId == friendsGraph[i].id)
            {
                friendFlag = true;
                break;
            }
        }
        if (friendFlag)
        {
            return;
        }

        // The template is switched on only for cloning, so the clone starts active. It is switched
        // off again below, so the template itself stays hidden.
        if (!friendIndexOriginal.gameObject.activeSelf)
        {
            friendIndexOriginal.gameObject.SetActive(true);
        }
        FriendIndex friendIndex = Instantiate(friendIndexOriginal) as FriendIndex;

        friendIndex.transform.parent = friendIndexOriginal.transform.parent;
        friendIndex.transform.localScale = friendIndexOriginal.transform.localScale;
        friendIndex.transform.localPosition = friendIndexOriginal.transform.localPosition;
        friendIndex.userName.text = friendsGraph[i].name;
        friendIndex.userId = friendsGraph[i].id;

        // The tag's button is given this object, the method name AppRequest and the friend id as
        // its parameter; that name string is the only reference to AppRequest in this class.
        TouchMessage.SendObject sendObject = new TouchMessage.SendObject();
        sendObject.sendObject = this.gameObject;
        sendObject.methodName = "AppRequest";
        sendObject.stringParam = friendsGraph[i].id;
        friendIndex.button.sendObjects.Add(sendObject);
        if (friendIndexOriginal.gameObject.activeSelf)
        {
            friendIndexOriginal.gameObject.SetActive(false);
        }

        //招待したことのある友達のメッセージを再送しないように、_被ってないかの確認
        bool appRequestFriend = false;
        // A friend counts as invited when any of their score entries belongs to appId, or when
        // AppRequestSuccess has stored 1 under AppRequestFriend_ followed by their id.
        if (friendsGraph[i].scores != null && friendsGraph[i].scores.data != null)
        {
            for (int j = 0; j < friendsGraph[i].scores.data.Length; j++)
            {
                if (friendsGraph[i].scores.data[j].application.id == appId)
                {
                    appRequestFriend = true;
                    break;
                }
            }
        }
        appRequestFriend |= PlayerPrefs.GetInt("AppRequestFriend_" + friendIndex.userId, 0) == 1;

        if (appRequestFriend)
        {
            if (!friendIndex.checkMark.gameObject.activeSelf)
            {
                friendIndex.checkMark.gameObject.SetActive(true);
            }
            if (friendIndex.buttonText.gameObject.activeSelf)
            {
                friendIndex.buttonText.gameObject.SetActive(false);
            }
            // Shows the check mark, hides the button text and empties the send list, which removes
            // the AppRequest target added above.
            friendIndex.button.sendObjects.Clear();
        }

        // Rows stack 120 units apart by friend index: friend 3 lands 360 units below the template.
        friendIndex.transform.localPosition = friendIndexOriginal.transform.localPosition + Vector3.down * i * 120f;
        // Binds the tag to the material at the same index, which LoadFriendsIcon fills in later.
        friendIndex.icon.material = friendIconMaterialList[i];
        friendIndexList.Add(friendIndex);
    }
    ////指定の友達IDにアプリ招待用のメッセージを送る
    private void AppRequest(string userId)
    {
        // Kept in a field because the dialog callback receives only a url; a second request made
        // before the first returns replaces it.
        appRequestUserId = userId;
        string item = Global.country == "JP" ? itemNameJp : itemNameEn;
        FB.ShowDialog("apprequests", new Dictionary<string, string> {
            { "message", Global.country == "JP" ? item + "をプレゼント！" : "Here is an " + item + " for you!" },
            { "to", userId } }, AppRequestSuccess);
    }

    private void AppRequestSuccess(string url)
    {
        // An empty url records nothing, and the tag's button stays usable.
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        //招待済みとして記録し、タグにチェックマークを付ける
        PlayerPrefs.SetInt("AppRequestFriend_" + appRequestUserId, 1);
        // Every tag with that id is switched to the invited state, the same way CreateFriendIndex
        // marks it.
        for (int i = 0; i < friendIndexList.Count; i++)
        {
            if (friendIndexList[i].userId == appRequestUserId)
            {
                friendIndexList[i].checkMark.gameObject.SetActive(true);
                friendIndexList[i].buttonText.gameObject.SetActive(false);
                friendIndexList[i].button.sendObjects.Clear();
            }
        }
    }

    /// <summary>
    /// Target type for reading Graph API user and friend JSON; its field names match the JSON keys.
    /// </summary>
    [Serializable]
    public class Attribute
    {
        public string id;
        public string name;
        public Score scores;
        public Picture picture;
        public Friends friends;

        #region Scores
        [Serializable]
        public class Score
        {
            /// <summary>
            /// CreateFriendIndex searches these entries for one whose application id equals appId.
            /// </summary>
            public Data[] data;

            [Serializable]
            public class Data
            {
                public int score;
                public Application_ application;
                public User user;

                [Serializable]
                public class Application_
                {
                    public string id;
                    public string @namespace;
                    public string name;
                }
                [Serializable]
                public class User
                {
                    public string id;
                    public string name;
                }
            }
        }
        #endregion Scores
        #region Picture
        [Serializable]
        public class Picture
        {
            public Data data;

            [Serializable]
            public class Data
            {
                public string url;
                public bool is_silhouette;
            }
        }
        #endregion Picture
        #region Friends
        [Serializable]
        public class Friends
        {
            public Data[] data;
            /// <summary>
            /// Only next is read, to decide whether another page of friends follows.
            /// </summary>
            public Paging paging;

            [Serializable]
            public class Data
            {
                public string id;
                public string name;
            }

            [Serializable]
            public class Paging
            {
                public string next;
            }
        }
        #endregion Friends
    }
}
