/*
 * Starts PresentServer on a free loopback port with presents.json, sets OBVEZA_SERVER to that
 * address, and opens ModeSelect with country US. This setup runs before each test, and Dispose
 * closes the server again. The test reads the shown rows through Listed and taps each takeable
 * present. It then compares the save data with values read before the taps, and finally checks the
 * record tab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// J4: the gift box against the game's server stand-in, started here on a free port.
public class GiftTests : IDisposable {

	readonly HttpListener server;

	public GiftTests(){
		// Port 0 lets the system pick a free port, and the probe is stopped before the server
		// binds that same number.
		TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
		probe.Start();
		string address = "http://127.0.0.1:" + ( (IPEndPoint)probe.LocalEndpoint ).Port;
		probe.Stop();
		server = PresentServer.Start( address + "/", Path.Combine( AppContext.BaseDirectory, "presents.json" ) );
		Environment.SetEnvironmentVariable( "OBVEZA_SERVER", address );
		Global.country = "US";
		TestHost.Start( "ModeSelect" );
		Host.Frame();
	}

	public void Dispose(){
		server.Close();
	}

	// The presents shown, top to bottom.
	static List< GiftIndex > Listed(){
		Transform panel = GameObject.Find( "DraggablePanel" ).transform;
		List< GiftIndex > list = new List< GiftIndex >();
		for( int i = 0; i < panel.childCount; i++ ){
			GiftIndex index = panel.GetChild( i ).GetComponent< GiftIndex >();
			if( index != null && index.gameObject.activeSelf ){
				list.Add( index );
			}
		}
		return list;
	}

	[Fact]
	public void EachPresentIsListedTakenAndRecorded(){
		List< GiftIndex > list = Listed();
		// There are nine rows: eight takeable presents and a ninth with an empty icon name, which
		// is checked below as unsupported and without a get button.
		Assert.Equal( new[] { "continue", "life", "sword", "block_19_1", "add_life", "diamond_3", "frame_6_1", "frame_6_6", "" }, list.Select( i => i.icon.spriteName ) );
		Assert.Equal( new[] { "3", "5", "2", "2", "1", "10", "20", "10", "1" }, list.Select( i => i.getCountLabel.text ) );
		Assert.Equal( "Version not supported", list[8].textLabel.text );
		Assert.True( list[8].getButton == null );

		SaveData.Data data = SaveData.instance.data;
		int lives = data.chancePoint, tickets = data.continuePoint, diamonds = data.diamondPoint;
		GiftWinodw window = UnityEngine.Object.FindObjectOfType< GiftWinodw >();
		// One tap per takeable row, with two frames run after each tap.
		for( int i = 0; i < 8; i++ ){
			TestHost.Run( "tap GetButton", "frames 2" );
		}
		data = SaveData.instance.data;
		// Hammer, rainbow and addChance are compared as exact values, while the other three are
		// compared as gains over the values read before the taps.
		Assert.Equal( ( tickets + 3, lives + 6, 2, 2, 1, diamonds + 10 ),
			( data.continuePoint, data.chancePoint, data.hammerPoint, data.rainbowPoint, data.addChance, data.diamondPoint ) );
		Assert.Equal( Enumerable.Repeat( 1, 20 ), data.stageStars );
		Assert.Equal( Enumerable.Repeat( 1, 10 ), SaveData.instance.stageStarsData.difficult );
		Assert.True( window == null );   // the stage unlocks reloaded the scene
		Assert.Single( Listed() );

		// The eight taken presents appear as records: tinted, without a get button and with a time
		// filled in.
		TestHost.Run( "tap RecordTab", "frames 1" );
		list = Listed();
		Assert.Equal( 8, list.Count );
		Assert.All( list, i => {
			Assert.Equal( 0.5f, i.icon.color.r );
			Assert.True( i.getButton == null );
			Assert.NotEmpty( i.getTimeLabel.text );
		} );
	}
}
