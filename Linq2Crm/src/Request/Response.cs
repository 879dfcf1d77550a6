/*
 * Response types: the base carries Successful and Error, InsertResponse adds Id, and
 * DeleteResponse adds nothing.
 */
using System;

namespace Linq2Crm.Request
{
    public class ResponseBase
    {
        public Boolean Successful { get; set; }

        public Exception Error { get; set; }
    }

    public class DeleteResponse : ResponseBase
    {
    }

    public class InsertResponse : ResponseBase
    {
        public Guid Id { get; set; }
    }
}
