/*
 * Plain data holder pairing a name with a list of strings.
 */
using System.Collections.Generic;

namespace fastJSON
{
    public sealed class DatasetSchema
    {
        public string Name;
        public List<string> Info;
    }
}
