/*
 * Start calls take an operation name and a JSON body and return only a bool, so the reply is read
 * separately through GetResponse or the Parse methods. IsRequestCompleted reports completion, and
 * OnStatusChanged accompanies Status.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces {
    public interface IGptManufacturerApi {
        event EventHandler OnStatusChanged;

        GptManufacturerApiConnectionProperties GptManufacturerApiConnectionProperties { get; }

        string Status { get; }

        bool StartManufacturerApiRequest(string operationName, string jsonRequest);

        string GetResponse();

        bool IsRequestCompleted { get; }

        bool StartGetMachineTypes();

        bool StartGetOperators();

        GptManufacturerGamesMachineTypesResponse ParseGamesMachineTypesResponse();

        GptManufacturerOperatorsResponse ParseOperatorsResponse();
    }
}
