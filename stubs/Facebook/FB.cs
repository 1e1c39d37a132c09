// Stands in for the Facebook SDK for Unity: login, publish permission, app access token, graph
// requests, the apprequests and feed dialogs, logout and the session's state. The user and friends come
// from a JSON file named by FACEBOOK_STUB_DATA (default: Facebook/facebook.json beside this library):
// { "user": {id, name, picture}, "friends": [ {id, name, picture}, ... ] }, pictures being paths
// relative to the file. Every callback runs in a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class FB {

	class Person {
		public string id, name, picture;
	}

	class Data {
		public Person user;
		public List< Person > friends = new List< Person >();
	}

	static Data data = new Data();
	static string folder;
	static bool loggedIn;
	static int dialogCount;

	public static bool IsSessionValid {
		get { return loggedIn && data.user != null; }
	}

	// Reads the file of the user and friends.
	public static void Init(){
		string file = Environment.GetEnvironmentVariable( "FACEBOOK_STUB_DATA" );
		if( string.IsNullOrEmpty( file ) ){
			file = Path.Combine( Path.GetDirectoryName( typeof( FB ).Assembly.Location ), "Facebook", "facebook.json" );
		}
		folder = Path.GetDirectoryName( Path.GetFullPath( file ) );
		data = File.Exists( file ) ? JsonSerializer.Deserialize< Data >( File.ReadAllText( file ), new JsonSerializerOptions { IncludeFields = true } ) : new Data();
	}

	// Refused when the file names no user.
	public static void Login( Action success, Action< string > failure ){
		Init();
		loggedIn = data.user != null;
		Host.Post( () => { if( loggedIn ) success(); else failure( "login refused" ); } );
	}

	public static void RequestPublishPermissions( Action success, Action< string > failure ){
		bool valid = IsSessionValid;
		Host.Post( () => { if( valid ) success(); else failure( "not logged in" ); } );
	}

	public static void GetAppAccessToken( string appId, string appSecret, Action< string > success, Action< string > failure ){
		bool valid = IsSessionValid;
		Host.Post( () => { if( valid ) success( appId + "|" + appSecret ); else failure( "not logged in" ); } );
	}

	// Answers "me" and "me/friends" (fields id, name, picture; friends in pages by limit and offset,
	// with paging.next while more are left). The path may carry a query.
	public static void GraphRequest( string path, Dictionary< string, string > parameters, Action< string, object > callback ){
		Dictionary< string, string > query = new Dictionary< string, string >( parameters ?? new Dictionary< string, string >() );
		string[] parts = path.Trim( '/' ).Split( '?' );
		foreach( string pair in parts.Length > 1 ? parts[ 1 ].Split( '&' ) : new string[ 0 ] ){
			string[] kv = pair.Split( '=' );
			query[ Uri.UnescapeDataString( kv[ 0 ] ) ] = kv.Length > 1 ? Uri.UnescapeDataString( kv[ 1 ] ) : string.Empty;
		}
		object result = null;
		string error = null;
		if( !IsSessionValid ){
			error = "not logged in";
		}else if( parts[ 0 ] == "me" ){
			result = Graph( data.user );
		}else if( parts[ 0 ] == "me/friends" ){
			int limit = query.ContainsKey( "limit" ) ? int.Parse( query[ "limit" ] ) : 25;
			int offset = query.ContainsKey( "offset" ) ? int.Parse( query[ "offset" ] ) : 0;
			Dictionary< string, object > page = new Dictionary< string, object > {
				{ "data", data.friends.Skip( offset ).Take( limit ).Select( Graph ).ToList() } };
			if( offset + limit < data.friends.Count ){
				page[ "paging" ] = new Dictionary< string, object > { { "next", "me/friends?limit=" + limit + "&offset=" + ( offset + limit ) } };
			}
			result = page;
		}else{
			error = "unknown path " + parts[ 0 ];
		}
		Host.Post( () => callback( error, result ) );
	}

	static Dictionary< string, object > Graph( Person person ){
		string url = new Uri( Path.Combine( folder, person.picture ?? string.Empty ) ).AbsoluteUri;
		return new Dictionary< string, object > {
			{ "id", person.id }, { "name", person.name },
			{ "picture", new Dictionary< string, object > { { "data", new Dictionary< string, object > { { "url", url }, { "is_silhouette", false } } } } } };
	}

	// method "apprequests" (parameter "to") or "feed": completes with the result URL, or an empty one
	// when the file names no user (the dialog's own sign-in fails).
	public static void ShowDialog( string method, Dictionary< string, string > parameters, Action< string > callback ){
		string url = string.Empty;
		if( data.user != null ){
			dialogCount++;
			url = method == "apprequests"
				? "fbconnect://success?request=" + dialogCount + "&to=" + ( parameters.TryGetValue( "to", out string to ) ? to : string.Empty )
				: "fbconnect://success?post_id=" + data.user.id + "_" + dialogCount;
		}
		Host.Post( () => callback?.Invoke( url ) );
	}

	public static void Logout(){
		loggedIn = false;
	}
}
