/*
 * Tracks plays by app id and int pId with spend and award amounts, launches games, enters and
 * leaves an inactive state, and handles accepted items.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IPlayMode	{
		bool			Launch(string appId);

		void			NewPlay(string appId, int pId, int spend);
		
		void			EndPlay(string appId, int pId, int award);

		void			Spend(string appId, int pId, int spend);

		void			Award(string appId, int pId, int award);

		bool			StartInactive();

		void			EndInactive();

		string			GetMenuAsString();


		void			ItemAccepted(object sender, ItemAcceptedArgs args);
	}
}
