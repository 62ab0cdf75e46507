/*
 * Receives one unnamed uint256 from a contract call. Order number 1 tells Nethereum to decode the
 * first return slot into ReturnValue1.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class Token_IdOutputDTO : Token_IdOutputDTOBase { }

    [FunctionOutput]
    public partial class Token_IdOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
