/* Stand-in for LibUHFReader4421.dll, the 4421 UHF RFID reader module (called by
 * IxteLix.Reader.UHFReader4421). Tags are placed in $STANDIN_DIR/uhf4421 (see uhf.h). */
#define UHF_DIR "uhf4421"
#define BANK_RESERVED 0
#define BANK_EPC 1
#define BANK_TID 2
#define BANK_USER 3
#include "uhf.h"
