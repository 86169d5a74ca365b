namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Error codes that can be returned in an "I2C status report" - Element[0] 
    /// of the bootloader command response.
    /// </summary>
    public enum ErrorCodes : byte
    {
        /// <summary>No Error</summary>
        NV_err_none,
        
        /// <summary>Internal communication error</summary>
        NV_err_not_initialized, 
        
        /// <summary>Flash address out of range</summary>
        NV_err_sector_out_of_range,
        
        /// <summary>Flash page offset out of range</summary>
        NV_err_offset_out_of_range,
        
        /// <summary>Bootloader or hardware bug</summary>
        NV_err_null_ptr,
        
        /// <summary>Flash operation timed out</summary>
        NV_err_timeout,            
        
        /// <summary>Flash operation failed</summary>
        NV_err_unknown,            

        /// <summary>No valid app available</summary>
        NV_err_no_recent_image,    
        
        /// <summary>SPM Microlock protected</summary>
        NV_err_access_violation,   
        
        /// <summary>SPM Locklevel protected</summary>
        NV_err_protection_violation,
        
        /// <summary>Bootloader access violation</summary>
        NV_err_misaligned_address,  
        
        /// <summary>Invalid command</summary>
        NV_err_cmd_unknown,
        
        /// <summary>SHA-1 mismatch. Application corrupted during programming</summary>
        NV_err_chksum_mismatch
    };
}
