/*
 * Adds a configuration read, a registration start that takes that configuration, and Reset to
 * ICashlessController.
 */
namespace Telririx.Unit.Shell.Interfaces {
    public interface IGptSsuCashlessController : ICashlessController {
        GptSsuConfiguration GetGptSsuConfiguration();

        bool StartRegistration(GptSsuConfiguration configuration);

		void Reset();
    }
}
