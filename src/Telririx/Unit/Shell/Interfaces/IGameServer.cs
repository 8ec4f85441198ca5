/*
 * Game server contract: Initialize and Dispose, a ClientConnection list with a change event,
 * events for processed messages and errors, and sends addressed by app id or session id. It also
 * holds an IGameServerHost and an allowed IPAddress.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Telririx.Unit.Shell.Interfaces {
	public interface IGameServer {
		void Initialize();

		void Dispose();

		event EventHandler ConnectionListChanged;

		event GameMessageProcessedHandler GameMessageProcessed;

		event GameServerErrorHandler OnGameServerError;

		List<ClientConnection> ConnectionList{get;}
		
		void SendTerm(string appId);

		void SendActivate(bool touched);

		void SendMessage(string sessionId, string msg);

		void SendProperty(string sessionId, string propertyName, string value);

		IGameServerHost Host {get; set;}

		IPAddress AllowIPAddress {get; set;}
	}
}
