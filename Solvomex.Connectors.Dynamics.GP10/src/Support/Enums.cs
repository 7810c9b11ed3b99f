/*
 * Enumerations naming GP modules, connector operations and the schema direction (request or
 * response).
 */
namespace Solvomex.Connectors.Dynamics.GP10.Support
{
    public enum Modules
    {
        /// <summary>
        /// Underscores take the place of spaces in module names, and reordering members changes
        /// their integer values.
        /// </summary>
        Analytical_Accounting,
        Bank_Reconciliation,
        Company,
        Field_Service,
        Fixed_Assets,
        General_Ledger,
        Human_Resources,
        Inventory,
        Lockbox,
        Payroll,
        Project_Accounting,
        Purchase_Order_Processing,
        Purchasing,
        Receivables,
        Sales_Order_Processing,
        Shared_Master
    }

    public enum Operations
    {
        /// <summary>
        /// NotInitialized is value 0, so a default Operations field reads as not initialized.
        /// </summary>
        NotInitialized,
        TestConnection,
        Create,
        Update,
        Delete,
        None,
        Modules,
        SpecificSchema,
        Others
    }
   
    public enum TypeOfSchema
    {
        Request,
        Response
    }
}
