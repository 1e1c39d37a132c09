// Stands in for the game's server (puzzlelineweb REST) on this machine: answers requestPresentList,
// requestPresentHistory and requestPresentItem by device_id from a data file of presents,
// keeping what each device has taken in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public static class PresentServer {

	// As GiftWinodw.Data.Present.
	public record Present {
		public int id, userId, senderId, presentType, elementId, elementVolume, isPending;
		public string insertDatetime, presentGetTime, userMessage;
	}

	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	public static void Main( string[] args ){
		string prefix = args.Length > 0 ? args[ 0 ] : "http://127.0.0.1:8080/";
		string dataFile = args.Length > 1 ? args[ 1 ] : Path.Combine( AppContext.BaseDirectory, "presents.json" );
		using( HttpListener listener = Start( prefix, dataFile ) ){
			Console.WriteLine( "Present server on " + prefix + " (Enter stops it)" );
			Console.ReadLine();
		}
	}

	// Serves until the returned listener is stopped or disposed.
	public static HttpListener Start( string prefix, string dataFile ){
		Present[] presents = JsonSerializer.Deserialize< Present[] >( File.ReadAllText( dataFile ), options );
		Dictionary< string, Dictionary< int, string > > taken = new Dictionary< string, Dictionary< int, string > >();   // device -> present id -> time taken
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add( prefix );
		listener.Start();
		Task.Run( () => {
			while( listener.IsListening ){
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch( Exception ){
					return;   // stopped
				}
				Answer( context, presents, taken );
			}
		} );
		return listener;
	}

	static void Answer( HttpListenerContext context, Present[] presents, Dictionary< string, Dictionary< int, string > > taken ){
		string body = new StreamReader( context.Request.InputStream ).ReadToEnd();
		var form = HttpUtility.ParseQueryString( body );
		string device = form[ "device_id" ] ?? string.Empty;
		if( !taken.TryGetValue( device, out Dictionary< int, string > mine ) ){
			taken[ device ] = mine = new Dictionary< int, string >();
		}
		string action = context.Request.Url.AbsolutePath.Substring( context.Request.Url.AbsolutePath.LastIndexOf( '/' ) + 1 );
		IEnumerable< Present > list = null;
		if( action == "requestPresentList" ){
			list = presents.Where( p => !mine.ContainsKey( p.id ) );
		}else if( action == "requestPresentHistory" ){
			list = presents.Where( p => mine.ContainsKey( p.id ) );
		}else if( action == "requestPresentItem" && int.TryParse( form[ "present_id" ], out int id ) && presents.Any( p => p.id == id ) ){
			if( !mine.ContainsKey( id ) ){
				mine[ id ] = DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" );
			}
			list = presents.Where( p => p.id == id );
		}
		if( list == null ){
			context.Response.StatusCode = 404;
			context.Response.Close();
			return;
		}
		Present[] answer = list.Select( p => p with { presentGetTime = mine.GetValueOrDefault( p.id ) } ).ToArray();
		byte[] bytes = Encoding.UTF8.GetBytes( JsonSerializer.Serialize( new { page_max = 1, present_list = answer }, options ) );
		context.Response.ContentType = "application/json; charset=utf-8";
		context.Response.OutputStream.Write( bytes, 0, bytes.Length );
		context.Response.Close();
	}
}
