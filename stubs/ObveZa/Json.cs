// Stands in for ObveZa's JSON-over-HTTP helper: posts key/value pairs as a form in the background and
// hands the answer over at the start of the next frame (which waits for it). OBVEZA_SERVER (default http://127.0.0.1:8080) replaces the scheme, host and
// port of the address written in the game's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using JsonFx.Json;

namespace ObveZa.MonoBehaviour.WWW.Json {

	public static class JsonManager {
		public static JsonOperation Create( string url, Action callback, string[] keyValues ){
			return new JsonOperation( url, callback, keyValues );
		}

		public static JsonOperation Create( string url, string[] keyValues ){
			return new JsonOperation( url, null, keyValues );
		}
	}

	public class JsonOperation {
		static readonly HttpClient client = new HttpClient();
		static Task queue = Task.CompletedTask;   // one request after another, in the order they were started

		readonly string url;
		readonly Action callback;
		readonly string[] keyValues;
		string text;

		internal JsonOperation( string url, Action callback, string[] keyValues ){
			this.url = url;
			this.callback = callback;
			this.keyValues = keyValues;
		}

		public void Start(){
			string server = Environment.GetEnvironmentVariable( "OBVEZA_SERVER" );
			Uri target = new Uri( new Uri( string.IsNullOrEmpty( server ) ? "http://127.0.0.1:8080" : server ), new Uri( url ).PathAndQuery );
			List< KeyValuePair< string, string > > form = new List< KeyValuePair< string, string > >();
			for( int i = 0; i + 1 < keyValues.Length; i += 2 ){
				form.Add( new KeyValuePair< string, string >( keyValues[ i ], keyValues[ i + 1 ] ) );
			}
			Task< string > send;
			lock( client ){
				queue = send = queue.ContinueWith( _ => Send( target, form ) );
			}
			global::UnityEngine.Host.Post( () => {
				string error = send.Result;
				if( error != null ){
					global::UnityEngine.Debug.LogWarning( "JsonOperation " + target + ": " + error );
				}else if( callback != null && !( callback.Target is global::UnityEngine.Object owner && owner == null ) ){
					callback();   // not when its object has gone with its scene
				}
			} );
		}

		// The error, or null when the answer is in.
		string Send( Uri target, List< KeyValuePair< string, string > > form ){
			try {
				HttpResponseMessage response = client.PostAsync( target, new FormUrlEncodedContent( form ) ).Result;
				text = response.Content.ReadAsStringAsync().Result;
				return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + text;
			} catch( Exception e ){
				return e.GetBaseException().Message;
			}
		}

		public T GetJson< T >(){
			return JsonReader.Deserialize< T >( text );
		}
	}
}
