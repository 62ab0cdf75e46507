/*
 * Captures one unnamed uint256 returned by a contract call. The Parameter attribute tells
 * Nethereum to decode the first return slot into ReturnValue1.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class ReturnTokenCountOutputDTO : ReturnTokenCountOutputDTOBase { }

    [FunctionOutput]
    public partial class ReturnTokenCountOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
