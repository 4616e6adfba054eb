using System;
using System.Collections.Generic;

namespace ObvaRo.Tools.SqlBase
{
    /// <summary>
    /// The field names and values of one insert or update, in statement order.
    /// </summary>
    public class ValuesList : List<NamedValue>
    {
    }
}
