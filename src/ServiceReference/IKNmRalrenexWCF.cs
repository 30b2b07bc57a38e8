namespace KNmRalrenexBD.ServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmRalrenexWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmRalrenexWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_GetParams", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AS_Execute", ReplyAction="http://kactus/IKNmRalrenexWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/ProgramLogin", ReplyAction="http://kactus/IKNmRalrenexWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/Generic", ReplyAction="http://kactus/IKNmRalrenexWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmRalrenexWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmRalrenexWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmRalrenexWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/GenerarRMT", ReplyAction="http://kactus/IKNmRalrenexWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmRalrenexWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmRalrenexWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRalrenexWCF/ExecFunction", ReplyAction="http://kactus/IKNmRalrenexWCF/ExecFunctionResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ExecFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
