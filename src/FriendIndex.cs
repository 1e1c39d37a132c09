using UnityEngine;

/// <summary>
/// One row of the friend list. userId is compared with Facebook friend ids.
/// </summary>
public class FriendIndex : MonoBehaviour {

    public MeshRenderer icon;    //プレイヤーのアイコン
    public UILabel userName;    //プレイヤーの名前

    public TouchMessage button; //ボタン
    public UILabel buttonText;  //ボタンのテキスト
    public UISprite checkMark;  //更新済みのチェックマーク

    public string userId;   //ユーザのID(行動に利用する

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
