/*
 * Base for coded parameters: subclasses fix Code, and Value is freely settable.
 */
using System;

namespace Seldalio.Campus.Protocol.Http.Cdma.Param
{
    public abstract class Parameter
    {
        public abstract String Code { get; }

        public String Value { get; set; }

    }
}
