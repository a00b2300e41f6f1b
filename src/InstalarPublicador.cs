/*
 * Finds the PowerShell install script beside this executable or, failing that, unpacks an embedded
 * archive into a new temp folder to get it, then starts the script in a hidden PowerShell process.
 * Each failure shows a message box and ends the program, so the script is launched only after its
 * file is confirmed to exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;

internal class InstalarPublicador
{
    private const string TITULO = "Publicador Facebook";

    // Este .exe sozinho nao instala nada: ele e so um botao que dispara o instalador
    // de verdade, instalar-janela.ps1, que precisa do arquivo ao lado. Se foi copiado
    // pra fora do .zip, extrai o programa.zip embutido numa pasta temporaria e usa o instalador de la.
    [STAThread]
    private static void Main()
    {
        string instalador = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "programa\\instalador\\instalar-janela.ps1");
        if (!File.Exists(instalador))
        {
            Stream recurso = Assembly.GetExecutingAssembly().GetManifestResourceStream("programa.zip");
            // With no embedded resource, the path stays the one beside the executable, so the
            // check below shows the extraction hint.
            if (recurso != null)
            {
                try
                {
                    // A random eight-character suffix gives each run its own folder, so leftovers
                    // from earlier runs don't clash with extraction.
                    string staging = Path.Combine(Path.GetTempPath(), "PublicadorInstalador-" + Guid.NewGuid().ToString("N").Substring(0, 8));
                    Directory.CreateDirectory(staging);
                    string zipTemp = Path.Combine(staging, "programa.zip");
                    using (FileStream saida = File.Create(zipTemp))
                    {
                        recurso.CopyTo(saida);
                    }
                    ZipFile.ExtractToDirectory(zipTemp, staging);
                    File.Delete(zipTemp);
                    // The archive must hold a programa folder at its root, or this path won't
                    // exist and the check below fails.
                    instalador = Path.Combine(staging, "programa\\instalador\\instalar-janela.ps1");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Não consegui preparar a instalação: " + ex.Message, TITULO, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
        }
        // This check covers both a missing resource and an archive without the script.
        if (!File.Exists(instalador))
        {
            MessageBox.Show(
                "Extraia o arquivo .zip antes de instalar: clique com o botão direito no .zip, escolha \"Extrair tudo\" e abra o \"Instalar Publicador\" de dentro da pasta extraída.",
                TITULO,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            return;
        }
        ProcessStartInfo info = new ProcessStartInfo(
            "powershell.exe",
            "-NoProfile -ExecutionPolicy Bypass -WindowStyle Hidden -File \"" + instalador + "\"");
        info.UseShellExecute = false;
        info.CreateNoWindow = true;
        // Running from the script's own folder lets it find neighbouring files by relative path.
        info.WorkingDirectory = Path.GetDirectoryName(instalador);
        try
        {
            // The process isn't awaited; this program exits right after launching it.
            Process.Start(info);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui abrir o instalador: " + ex.Message, TITULO, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
