/*
 * Receives a contract call's single unnamed uint256 output. Nethereum decodes it into ReturnValue1
 * as a BigInteger, because a uint256 can exceed every built-in integer type.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class OwnTokenOutputDTO : OwnTokenOutputDTOBase { }

    [FunctionOutput]
    public partial class OwnTokenOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
