// The PW0 / PWMS / PWMO / PMSQ / PWMA / PWMB / PM3 / PM3M / PWU / DL2P / PM3R / PMX2 / PM3N / PM5 /
// PM5S / PX6S / PWMX / M5SP jobs are the Anycubic container ResinFile writes for PWS; the
// extension follows the machine's format.
global using PwFormat = ResinFile;
