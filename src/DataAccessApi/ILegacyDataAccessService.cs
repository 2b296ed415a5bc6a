namespace Ralderex.Agent.DataAccessApi {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="DataAccessApi.ILegacyDataAccessService")]
    public interface ILegacyDataAccessService {
        
        // CODEGEN: Generating message contract since the operation LegacyFindRecord is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecord", ReplyAction="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordResponse")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidActionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordInvalid Action - Valid values a" +
            "re FindEqual, FindGreaterThan, FindGreaterThanOrEqual, FindLessThan, FindLessThan" +
            "OrEqual, FindFirst or FindLast", Name="Invalid_x0020_Action_x0020_-_x0020_Valid_x0020_values_x0020_are_x0020_FindEqual_" +
            "x002C__x0020_FindGreaterThan_x002C__x0020_FindGreaterThanOrEqual_x002C__x0020_Fi" +
            "ndLessThan_x002C__x0020_FindLessThanOrEqual_x002C__x0020_FindFirst_x0020_or_x002" +
            "0_FindLast")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidKeyNumberFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordInvalid Key Number", Name="Invalid_x0020_Key_x0020_Number")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidDecimalNumberConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordInvalid Decimal Number " +
            "Conversion", Name="Invalid_x0020_Decimal_x0020_Number_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.UnknownTableFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordUnknown Table", Name="Unknown_x0020_Table")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidDateTimeConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordInvalid Date Time Conve" +
            "rsion", Name="Invalid_x0020_Date_x0020_Time_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidGuidConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordInvalid GUID Conversion", Name="Invalid_x0020_GUID_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.MissingSubkeyFieldFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordMissing Sub Key Field, key fi" +
            "elds are not contiguous", Name="Missing_x0020_Sub_x0020_Key_x0020_Field_x002C__x0020_key_x0020_fields_x0020_are_x0" +
            "020_not_x0020_contiguous")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.RecordNotFoundFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordRecord Not Found", Name="Record_x0020_Not_x0020_Found")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.LegacyDatabaseFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordLegacyDatabaseFault", Name="LegacyDatabaseFault")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidIntegerNumberConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordInvalid Integer Number" +
            " Conversion", Name="Invalid_x0020_Integer_x0020_Number_x0020_Conversion")]
        Ralderex.Agent.DataAccessApi.FindRecordResponse LegacyFindRecord(Ralderex.Agent.DataAccessApi.FindRecordRequest FindRequest);
        
        // CODEGEN: Generating message contract since the operation LegacyFindRecord is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecord", ReplyAction="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordResponse")]
        System.Threading.Tasks.Task<Ralderex.Agent.DataAccessApi.FindRecordResponse> LegacyFindRecordAsync(Ralderex.Agent.DataAccessApi.FindRecordRequest FindRequest);
        
        // CODEGEN: Generating message contract since the operation LegacyFindRecords is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecords", ReplyAction="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsResponse")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidGuidConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsInvalid GUID Conversion", Name="Invalid_x0020_GUID_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.LegacyDatabaseFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsLegacyDatabaseFault", Name="LegacyDatabaseFault")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.UnknownTableFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsUnknown Table", Name="Unknown_x0020_Table")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.RecordNotFoundFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsRecord Not Found", Name="Record_x0020_Not_x0020_Found")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidKeyNumberFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsInvalid Key Number", Name="Invalid_x0020_Key_x0020_Number")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidDateTimeConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsInvalid Date Time Conve" +
            "rsion", Name="Invalid_x0020_Date_x0020_Time_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidIntegerNumberConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsInvalid Integer Number" +
            " Conversion", Name="Invalid_x0020_Integer_x0020_Number_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidActionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsInvalid Action - Valid values a" +
            "re FindEqual, FindGreaterThan, FindGreaterThanOrEqual, FindLessThan, FindLessThan" +
            "OrEqual, FindFirst or FindLast", Name="Invalid_x0020_Action_x0020_-_x0020_Valid_x0020_values_x0020_are_x0020_FindEqual_" +
            "x002C__x0020_FindGreaterThan_x002C__x0020_FindGreaterThanOrEqual_x002C__x0020_Fi" +
            "ndLessThan_x002C__x0020_FindLessThanOrEqual_x002C__x0020_FindFirst_x0020_or_x002" +
            "0_FindLast")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.InvalidDecimalNumberConversionFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsInvalid Decimal Number" +
            " Conversion", Name="Invalid_x0020_Decimal_x0020_Number_x0020_Conversion")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.MissingSubkeyFieldFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsMissing Sub Key Field, key f" +
            "ields are not contiguous", Name="Missing_x0020_Sub_x0020_Key_x0020_Field_x002C__x0020_key_x0020_fields_x0020_are_x0" +
            "020_not_x0020_contiguous")]
        [FaultContractAttribute(typeof(Ralderex.Agent.DataAccessApi.MaximumReturnSizeExceededFault), Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsMaximum Return Size Exc" +
            "eeded", Name="Maximum_x0020_Return_x0020_Size_x0020_Exceeded")]
        Ralderex.Agent.DataAccessApi.FindRecordsResponse LegacyFindRecords(Ralderex.Agent.DataAccessApi.FindRecordsRequest FindRequest);
        
        // CODEGEN: Generating message contract since the operation LegacyFindRecords is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecords", ReplyAction="http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsResponse")]
        System.Threading.Tasks.Task<Ralderex.Agent.DataAccessApi.FindRecordsResponse> LegacyFindRecordsAsync(Ralderex.Agent.DataAccessApi.FindRecordsRequest FindRequest);
    }
}
