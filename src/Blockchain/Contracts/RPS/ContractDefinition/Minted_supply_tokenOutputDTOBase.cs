/*
 * Describes how Nethereum decodes the single uint256 that minted_supply_token returns into
 * ReturnValue1. The empty partial subclass is the type that queries name.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class Minted_supply_tokenOutputDTO : Minted_supply_tokenOutputDTOBase { }

    [FunctionOutput]
    public partial class Minted_supply_tokenOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }
}
