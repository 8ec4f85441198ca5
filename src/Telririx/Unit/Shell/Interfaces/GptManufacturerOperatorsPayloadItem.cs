/*
 * One operator entry, holding an operator name and its token string.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class GptManufacturerOperatorsPayloadItem
    {
        public string OperatorName { get; set; }

        public string OperatorToken { get; set; }
    }
}
