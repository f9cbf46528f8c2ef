/* Stand-in for LibUHFReaderM9.dll, the M9 UHF RFID reader module (called by
 * IxteLix.Reader.UHFReaderM9). Tags are placed in $STANDIN_DIR/uhfm9 (see uhf.h). */
#define UHF_DIR "uhfm9"
#define BANK_RESERVED 0
#define BANK_EPC 16
#define BANK_TID 32
#define BANK_USER 48
#include "uhf.h"
