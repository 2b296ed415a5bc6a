/*
 * Holds the WCF data and message contracts and the client for a record lookup service. A request
 * names a table and a key number and carries key values as name and value Field pairs; each record
 * comes back as an array of the same pairs. One operation returns a single Record and the other an
 * array of them. The client forwards every call, in its sync and Task forms, to the channel that
 * ClientBase builds from the binding and address given to it.
 */
namespace Ralderex.Agent.DataAccessApi {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;

    // The rest of the service reference beside ILegacyDataAccessService: the records, the message
    // contracts, the fault types its attributes name, and the client.

    [DataContract(Namespace = "http://tempuri.org/")]
    public class Field
    {
        /// <summary>
        /// Value is a string for every column, so numbers, dates and GUIDs all travel as text.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class Record
    {
        /// <summary>
        /// A record carries only its fields; which table it came from is known only from the
        /// request that fetched it.
        /// </summary>
        [DataMember]
        public Field[] Fields { get; set; }
    }

    /// <summary>
    /// IsWrapped puts the body members inside a LegacyFindRecords element in their Order sequence.
    /// Changing an Order value, a name or a namespace changes the message on the wire.
    /// </summary>
    [MessageContract(WrapperName = "LegacyFindRecords", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class FindRecordsRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string Table;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int KeyNumber;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public Field[] BeginKeyFields;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)]
        public Field[] EndKeyFields;

        /// <summary>
        /// A count cap sent with the request; it limits nothing on the client side.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 4)]
        public int MaximumCount;
    }

    [MessageContract(WrapperName = "LegacyFindRecordsResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class FindRecordsResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Record[] Records;
    }

    /// <summary>
    /// Unlike the many-record request, this one has a single KeyFields set instead of begin and end
    /// fields, and its response holds one Record rather than an array.
    /// </summary>
    [MessageContract(WrapperName = "LegacyFindRecord", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class FindRecordRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string Table;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int KeyNumber;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public Field[] KeyFields;
    }

    [MessageContract(WrapperName = "LegacyFindRecordResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class FindRecordResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Record Record;
    }

    /// <summary>
    /// Each fault contract here has no members, so a fault of any of these kinds carries nothing
    /// but its type.
    /// </summary>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class InvalidActionFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class InvalidKeyNumberFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class InvalidDecimalNumberConversionFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class UnknownTableFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class InvalidDateTimeConversionFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class InvalidGuidConversionFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class MissingSubkeyFieldFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class RecordNotFoundFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class LegacyDatabaseFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class InvalidIntegerNumberConversionFault
    {
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class MaximumReturnSizeExceededFault
    {
    }

    /// <summary>
    /// The client adds no retries, logging or conversion of its own. Each method is a single
    /// forwarding call, so errors from the channel reach the caller unchanged.
    /// </summary>
    public class LegacyDataAccessServiceClient : ClientBase<ILegacyDataAccessService>, ILegacyDataAccessService
    {
        public LegacyDataAccessServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public FindRecordResponse LegacyFindRecord(FindRecordRequest FindRequest)
        {
            return Channel.LegacyFindRecord(FindRequest);
        }

        /// <summary>
        /// The Async forms hand back the channel's task as is, without awaiting it here.
        /// </summary>
        public Task<FindRecordResponse> LegacyFindRecordAsync(FindRecordRequest FindRequest)
        {
            return Channel.LegacyFindRecordAsync(FindRequest);
        }

        public FindRecordsResponse LegacyFindRecords(FindRecordsRequest FindRequest)
        {
            return Channel.LegacyFindRecords(FindRequest);
        }

        public Task<FindRecordsResponse> LegacyFindRecordsAsync(FindRecordsRequest FindRequest)
        {
            return Channel.LegacyFindRecordsAsync(FindRequest);
        }
    }
}
