/*
 * Receives a contract call's single uint256 output. Nethereum decodes it into ReturnValue1 as a
 * BigInteger, the type wide enough for any uint256.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class ReturnSeasonOutputDTO : ReturnSeasonOutputDTOBase { }

    [FunctionOutput]
    public partial class ReturnSeasonOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
