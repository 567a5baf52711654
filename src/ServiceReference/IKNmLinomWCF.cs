using System;
using System.ServiceModel;

namespace KNmLinomBD.ServiceReference
{
    [ServiceContractAttribute(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmLinomWCF", SessionMode = SessionMode.Required)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IKNmLinomWCF
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmLinomWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmLinomWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmLinomWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmLinomWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmLinomWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmLinomWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmLinomWCF/AS_Execute", ReplyAction = "http://kactus/IKNmLinomWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/ProgramLogin",
         ReplyAction = "http://kactus/IKNmLinomWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(Object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/Generic", ReplyAction = "http://kactus/IKNmLinomWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT );

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmLinomWCF/BuscarFechaServidorResponse")] 
        DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmLinomWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmLinomWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmLinomWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmLinomWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmLinomWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/Procesar", ReplyAction = "http://kactus/IKNmLinomWCF/ProcesarResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/NuevasNovedades", ReplyAction = "http://kactus/IKNmLinomWCF/NuevasNovedadesResponse")]
        [ServiceKnownType(typeof(object[]))]
        int NuevasNovedades(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/BorrarSimulacion", ReplyAction = "http://kactus/IKNmLinomWCF/BorrarSimulacionResponse")]
        [ServiceKnownType(typeof(object[]))]
        int BorrarSimulacion(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/Progreso", ReplyAction = "http://kactus/IKNmLinomWCF/ProgresoResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [OperationContract(Action = "http://kactus/IKNmLinomWCF/AsignarLotes", ReplyAction = "http://kactus/IKNmLinomWCF/AsignarLotesResponse")]
        [ServiceKnownType(typeof(object[]))]
        int AsignarLotes(object[] pDataIn, out object[] pDataOut, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmLinomWCF/ExecRemoteFunction", ReplyAction = "http://kactus/IKNmLinomWCF/ExecRemoteFunctionResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ExecRemoteFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
