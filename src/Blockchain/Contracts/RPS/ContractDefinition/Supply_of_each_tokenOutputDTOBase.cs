/*
 * Captures one unnamed uint256 returned by a contract call. Nethereum places it in ReturnValue1 as
 * a BigInteger because the value can exceed 64 bits.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class Supply_of_each_tokenOutputDTO : Supply_of_each_tokenOutputDTOBase { }

    [FunctionOutput]
    public partial class Supply_of_each_tokenOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
