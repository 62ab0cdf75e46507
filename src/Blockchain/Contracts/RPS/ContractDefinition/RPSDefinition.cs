/*
 * Message types for two uint256 view calls on the RPS contract, made through Nethereum. Each
 * Function attribute gives the contract function's name and return type, and each empty partial
 * subclass is the type callers use, paired with an output type such as
 * Minted_supply_tokenOutputDTO in a query.
 */
using System.Numerics;
using Nethereum.ABI.FunctionEncoding.Attributes;
using Nethereum.Contracts;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class Supply_of_each_tokenFunction : Supply_of_each_tokenFunctionBase { }

    /// <summary>
    /// No properties are declared, so the call encodes only the function selector.
    /// </summary>
    [Function("supply_of_each_token", "uint256")]
    public class Supply_of_each_tokenFunctionBase : FunctionMessage
    {

    }

    public partial class Minted_supply_tokenFunction : Minted_supply_tokenFunctionBase { }

    /// <summary>
    /// The two properties are the call's inputs, encoded in their Parameter order: the season
    /// first, then the card type.
    /// </summary>
    [Function("minted_supply_token", "uint256")]
    public class Minted_supply_tokenFunctionBase : FunctionMessage
    {
        /// <summary>
        /// The season.
        /// </summary>
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
        /// <summary>
        /// The card type, 1 to 3 as RSBE.TypeToInt gives it.
        /// </summary>
        [Parameter("uint256", "", 2)]
        public virtual BigInteger ReturnValue2 { get; set; }
    }
}
