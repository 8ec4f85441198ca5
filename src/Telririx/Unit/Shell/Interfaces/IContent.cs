/*
 * Content is handled as IContentItem entries looked up by string id, launched, killed or found by
 * app id, with ContentChanged raised on the collection. Each item has its own status event, play
 * and comp counters, and a list of IContentConfigItem choices, one of which is active.
 */
namespace Telririx.Unit.Shell.Interfaces {
	using System;
using System.Collections.Generic;


	public interface IContent {
		event ContentChangedHandler ContentChanged;

		void Init();

		void SaveContentSettings();

		string GetAppIdAt(int index);

		bool Launch(string appId);

		string RunningApps();

		void Kill(string appId);

		IContentItem Find(string id);

		void CloseAll();

		void KillAll();

        /// <summary>
        /// Get the list of available content items.
        /// </summary>
        /// <returns>
        /// The list.
        /// </returns>
	    List<IContentItem> GetContentItems();
    }

	public interface IContentConfigItem {
		int Id {get;}

		string AppId {get;}

		string Model {get;}

		string Comments {get;}

		string Caption {get;}
	}

	public interface IContentItem {
        event ContentItemStatusChangedEventHandler ContentItemStatusChanged;

		string Type {get;}

		string Id {get;}

		string Title {get;}

		string Status {get;}

		bool Launch();

		bool Enabled {get; set;}

		void Kill();

		string RootName {get; set;}
		
		long Plays {get; set;}

		long Vtp {get;}

		long Vtw {get;}

		/// <summary>
		/// Vtp and Vtw read back as long while UpdateComp takes int arguments, so callers reading
		/// the totals need a long.
		/// </summary>
		void UpdateComp(int vtp, int win);

		List<IContentConfigItem> GetConfigItems();

		IContentConfigItem ActiveConfigItem {get;}

		/// <summary>
		/// Takes an int id, the same type as IContentConfigItem.Id; ActiveConfigItem returns the
		/// chosen entry.
		/// </summary>
		void SetActiveConfig(int id);

		int ValLevel {get; set;}

		string BactaGameId {get; set;}

		int GamePosition {get; set;}
	}
}
