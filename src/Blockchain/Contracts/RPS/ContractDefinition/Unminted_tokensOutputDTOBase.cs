/*
 * Receives one unnamed uint256 from a contract call. The FunctionOutput attribute lets Nethereum
 * decode it into ReturnValue1 as a BigInteger.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class Unminted_tokensOutputDTO : Unminted_tokensOutputDTOBase { }

    [FunctionOutput]
    public partial class Unminted_tokensOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
