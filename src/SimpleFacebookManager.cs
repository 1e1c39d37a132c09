/*
 * Wraps Facebook login, friend loading, invitations and the feed dialog behind callbacks the
 * caller passes in, with app data and texts set in the inspector. Login runs the SDK steps in a
 * fixed order: login, publish permission, app token, every page of friends, and only then the
 * player's own data. The success callback fires once the player data is in, while icon downloads
 * continue in a coroutine. Any error along the chain calls the stored failure callback.
 * friendsGraph and friendIconMaterialList share indices, and LoadFriendsIcon relies on that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Facebook SDKをラップするマネージャ、シングルトンパターン
/// </summary>
public class SimpleFacebookManager : MonoBehaviour
{
    public string appId;    //アプリケーションのID
    public string appSecret;    //アプリケーションのシークレットコード

    //投稿扱うデータ
    public string appLink;
    public string appPictureUrl;
    public string appNameJp;
    public string appNameEn;
    public string appDescriptionJp;
    public string appDescriptionEn;
    /// <summary>
    /// Selects the Japanese or English texts for the post and invitation dialogs.
    /// </summary>
    public bool isJapanese = false;

    /// <summary>
    /// Stored by Login and invoked later from the SDK callbacks; a second Login made before the
    /// first finishes replaces them.
    /// </summary>
    private System.Action loginSuccessMethod;   //ログイン成功時に呼び出すメソッド
    private System.Action loginFailureMethod;   //ログインに失敗した時に呼び出すメソッド

    private System.Action appRequestSuccessMethod;  //招待成功時に呼び出すメソッド
    private System.Action appRequestFailureMethod;  //招待失敗時に呼び出すメソッド

    [HideInInspector]
    //取得したフレンド情報一覧
    public List<Attribute> friendsGraph = new List<Attribute>();
    //取得した拡張属性の書かれたFacebookのアイコンマテリアル一覧
    [HideInInspector]
    public List<Material> friendIconMaterialList = new List<Material>();
    //拡張属性の書かれたFacebookのアイコンマテリアル(これをコピーして使う)
    public Material friendIconMaterialOriginal;
    //ログイン情報
    [HideInInspector]
    public Attribute userGraph;

    private int friendCounter = 0;

    private string appRequestUserId;    //招待相手のユーザID（フレンドリクエスト送信する時に一時的に保存するためのメンバ）

    //インスタンス
    public static SimpleFacebookManager instance { get; private set; }

    /// <summary>
    /// Reflects the SDK session only; friends and player data need not be loaded yet.
    /// </summary>
    public bool isLogin
    {
        get
        {
            return FB.IsSessionValid;
        }
    }

	void Awake ()
    {
        // Each Awake overwrites instance, so the most recently awakened manager is the one reached
        // through it.
        instance = this;
	}
	
	void Start ()
    {
        InitFacebook();
	}
    void Update()
    {
    }

    //Facebookの初期化処理
    private void InitFacebook()
    {
        FB.Init();
    }
    //Facebookのログイン（アクセストークン取得）処理
    public void Login(System.Action successMethod, System.Action failureMethod)
    {
        // The callbacks are kept in fields because the SDK steps are chained through private
        // methods that cannot receive them.
        loginSuccessMethod = successMethod;
        loginFailureMethod = failureMethod;
        FB.Login(Login_LoginSuccess, Login_Failure);
    }
    //ログイン成功時の処理
    private void Login_LoginSuccess()
    {
        FB.RequestPublishPermissions(Login_PublishPermissionsSuccess, Login_Failure);
    }
    //ログイン成功の後にアプリケーションが権限リクエストを取得した後に呼ばれるメソッド
    private void Login_PublishPermissionsSuccess()
    {
        FB.GetAppAccessToken(appId, appSecret, Login_GetAppAccessTokenSuccess, Login_Failure);
    }
    //アクセストークン取得に成功した際に呼ばれるメソッド
    private void Login_GetAppAccessTokenSuccess(string result)
    {
        //先に友だちを全ページ取得し、その後で自分の情報を取得する
        friendsGraph.Clear();
        // Friends are cleared and fetched first. No limit is sent, so the page size is left to the
        // Graph API.
        FB.GraphRequest("me/friends", new Dictionary<string, string> { { "fields", "id,name,picture" } }, Login_FriendGraphRequest);
    }
    //グラフAPIへのリクエストに成功した際に呼ばれるメソッド(取得失敗時はerrorにメッセージが入る)
    private void Login_GraphRequestSuccess(string error, object result)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Login_Failure(error);
            return;
        }

        string json = JsonWriter.Serialize(result);
        // The player data arrives last, after all friend pages.
        userGraph = JsonReader.Deserialize<Attribute>(json);

        //読み込んだ情報を反映させる
        for (int i = 0; i < friendIconMaterialList.Count; i++)
        {
            // Materials made with new Material are not released when their references are dropped,
            // so the previous login's copies are destroyed before the list is rebuilt.
            Destroy(friendIconMaterialList[i]);
        }
        friendIconMaterialList.Clear();

        // A null result takes the branch that makes one material per friend and starts the icon
        // downloads. This happens before loginSuccessMethod runs, so icons may still be loading
        // when the callback is called.
        Login_FriendGraphRequest(string.Empty, null);

        if (loginSuccessMethod != null)
        {
            loginSuccessMethod();
        }
    }
    //友だち情報の取得のリクエストに成功した際に呼ばれるメソッド
    private void Login_FriendGraphRequest(string error, object result)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Login_Failure(error);
            return;
        }
        //resultがnullの時は取得済みの友だちのアイコンを読み込む
        if (result == null)
        {
            // Materials are created only here, after every page is in, so their count equals
            // friendsGraph.Count.
            for (int i = 0; i < friendsGraph.Count; i++)
            {
                friendIconMaterialList.Add(new Material(friendIconMaterialOriginal));
            }
            StartCoroutine(LoadFriendsIcon());
            return;
        }

        string json = JsonWriter.Serialize(result);
        Dictionary<string, object> page = JsonReader.Deserialize<Dictionary<string, object>>(json);
        // Each page's data array is appended, so friends accumulate until paging.next is missing.
        friendsGraph.AddRange(JsonReader.Deserialize<Attribute[]>(JsonWriter.Serialize(page["data"])));

        //次のページがあれば続けて取得し、なければ自分の情報を取得する
        Attribute.Friends.Paging paging = JsonReader.Deserialize<Attribute.Friends>(json).paging;
        if (paging != null && !string.IsNullOrEmpty(paging.next))
        {
            // Further pages come back to this method; the last page triggers the "me" request
            // instead, which finishes the login.
            FB.GraphRequest(paging.next, null, Login_FriendGraphRequest);
        }
        else
        {
            FB.GraphRequest("me", new Dictionary<string, string> { { "fields", "id,name,picture" } }, Login_GraphRequestSuccess);
        }
    }
    //ログイン失敗時に呼ばれるメソッド
    private void Login_Failure(string result)
    {
        if (loginFailureMethod != null)
        {
            loginFailureMethod();
        }
    }
    //Facebookのアイコンを取得して読み込む
    private IEnumerator LoadFriendsIcon()
    {
        for (int i = 0; i < friendsGraph.Count; i++)
        {
            var www = new WWW(friendsGraph[i].picture.data.url);
            yield return www;

            // The downloaded texture is assigned as it comes back, with no check on it.
            friendIconMaterialList[i].mainTexture = www.texture;
        }
    }
    public void Logout()
    {
        FB.Logout();
    }


    //指定の友達IDにアプリ招待用のメッセージを送る
    public void AppRequest(string facebookUserId, System.Action successMethod, System.Action failureMethod)
    {
        appRequestUserId = facebookUserId;
        appRequestSuccessMethod = successMethod;
        appRequestFailureMethod = failureMethod;
        FB.ShowDialog("apprequests", new Dictionary<string, string> {
            { "message", isJapanese ? appDescriptionJp : appDescriptionEn },
            { "to", facebookUserId } }, AppRequestSuccess);
    }

    private void AppRequestSuccess(string url)
    {
        // An empty url counts as failure, and any other result as success.
        System.Action method = string.IsNullOrEmpty(url) ? appRequestFailureMethod : appRequestSuccessMethod;
        if (method != null)
        {
            method();
        }
    }

    //登録済みのデータでシェアダイアログを表示させる
    public void OpenPostDialog()
    {
        // No callback is given, so the dialog's result is not reported.
        FB.ShowDialog("feed", new Dictionary<string, string> {
            { "name", isJapanese ? appNameJp : appNameEn },
            { "description", isJapanese ? appDescriptionJp : appDescriptionEn },
            { "link", appLink },
            { "picture", appPictureUrl } }, null);
    }

    /// <summary>
    /// Target type for reading Graph API user and friend JSON; this class reads only id, name,
    /// picture.data.url and paging.next.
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
