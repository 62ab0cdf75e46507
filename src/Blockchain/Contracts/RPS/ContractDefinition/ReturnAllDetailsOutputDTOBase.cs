/*
 * Receives a contract call's single string output. Nethereum decodes it from its length-prefixed
 * ABI encoding into ReturnValue1.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class ReturnAllDetailsOutputDTO : ReturnAllDetailsOutputDTOBase { }

    [FunctionOutput]
    public partial class ReturnAllDetailsOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("string", "", 1)]
        public virtual string ReturnValue1 { get; set; }
    }
}
