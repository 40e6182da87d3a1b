/* Stand-in for the native library "ReceiptValidation" (the Mac App Store receipt check).
   It is a licence check and there is no store here, so it always refuses: it says why and
   exits with 173, the App Store's "receipt invalid". */
#include <stdio.h>
#include <stdlib.h>

void validateOrExit(const char *path, const char *bundleVersion, const char *bundleIdentifier,
	const char *refBundleVersion, const char *refBundleIdentifier)
{
	printf("receipt validation: no valid receipt at %s for %s %s (expected %s %s), refused\n",
		path, bundleIdentifier, bundleVersion, refBundleIdentifier, refBundleVersion);
	fflush(stdout);
	exit(173);
}
