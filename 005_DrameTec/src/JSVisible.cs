/*
 * Marker attribute with no members; readScriptFromResource turns page methods carrying it into
 * client stubs.
 */
using System;

namespace DrameTec
{
    public class JSVisible : Attribute
    {
        public JSVisible()
        {
        }
    }
}
